// Stand-in for Unity's Application (engine stand-in): a fresh persistentDataPath per Engine.Reset, network reachability set by the host (reachable by default), OpenURL and Quit remembered for the host to read.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string s_PersistentDataPath;

		// Host side: the URLs the app opened and whether it quit.
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool HasQuit { get; private set; }

		/// <summary>
		/// A new temp folder per Reset, unlike Unity, where the path stays the same between runs.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
					s_PersistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"))).FullName;
				return s_PersistentDataPath;
			}
		}

		public static int targetFrameRate { get; set; } = -1;

		// Host side: whether the device can reach the internet.
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		// OnApplicationQuit goes to the scripts of active objects.
		public static void Quit()
		{
			Engine.SendToActive("OnApplicationQuit");
			HasQuit = true;
		}

		internal static void Reset()
		{
			if (s_PersistentDataPath != null)
			{
				try { Directory.Delete(s_PersistentDataPath, true); }
				catch (IOException) { }
				s_PersistentDataPath = null;
			}
			OpenedURLs.Clear();
			HasQuit = false;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}
}
