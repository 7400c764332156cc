// Stand-in for Unity's LoadSceneMode (engine stand-in): how a scene was loaded, passed to SceneManager.sceneLoaded.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0
	}
}
