// Stand-in for Unity's SceneManager (engine stand-in): LoadScene takes effect at the end of the frame, destroying what is not DontDestroyOnLoad and raising sceneLoaded; scenes hold nothing else.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static int s_ActiveScene;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene(s_ActiveScene); }

		public static void LoadScene(int sceneBuildIndex) { Engine.s_PendingScene = sceneBuildIndex; }

		internal static void Loaded(int sceneBuildIndex)
		{
			s_ActiveScene = sceneBuildIndex;
			sceneLoaded?.Invoke(new Scene(sceneBuildIndex), LoadSceneMode.Single);
		}

		internal static void Reset()
		{
			s_ActiveScene = 0;
			sceneLoaded = null;
		}
	}
}
