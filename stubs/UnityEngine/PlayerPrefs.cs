// Stand-in for Unity's PlayerPrefs (engine stand-in): int and string preferences kept in memory, emptied by Engine.Reset.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { s_Values[key] = value; }
		public static void SetString(string key, string value) { s_Values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return s_Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return s_Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_Values.Remove(key); }
		/// <summary>
		/// Writes nothing in this stub, unlike Unity, which saves preferences to disk; values live
		/// only in memory.
		/// </summary>
		public static void Save() { }

		internal static void Reset() { s_Values.Clear(); }
	}
}
