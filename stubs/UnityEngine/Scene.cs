// Stand-in for Unity's Scene (engine stand-in): a loaded scene, known by its build index.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal Scene(int buildIndex) { this.buildIndex = buildIndex; }

		public int buildIndex { get; }
	}
}
