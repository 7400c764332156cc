// Stand-in for Unity's UnityAction<T0, T1> (engine stand-in): the two-argument callback type of SceneManager.sceneLoaded.
namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
