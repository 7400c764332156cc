// Stand-in for Unity's Resources (engine stand-in): TextAssets from the Resources folder copied beside the build (src/Assets/Resources/**); other assets registered by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

		// Host side: an asset a Unity build would hold at this path (e.g. a prefab). A GameObject leaves the scene.
		public static void Register(string path, Object asset)
		{
			s_Assets[path] = asset;
			if (asset is GameObject) Engine.MakeAsset((GameObject)asset);
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (s_Assets.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)
				&& s_TextExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
			if (file == null) return null;
			return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		internal static void Reset() { s_Assets.Clear(); }
	}
}
