// Stand-in for Unity's RemoteSettings (engine stand-in): values and the Updated event come from the host (Set, RaiseUpdated).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class RemoteSettings
	{
		public delegate void UpdatedEventHandler();

		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

		public static event UpdatedEventHandler Updated;

		public static bool HasKey(string key) { return s_Values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return s_Values.TryGetValue(key, out value) ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key)
		{
			object value;
			return s_Values.TryGetValue(key, out value) ? Convert.ToSingle(value, CultureInfo.InvariantCulture) : 0f;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return s_Values.TryGetValue(key, out value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		// Host side: a value as the remote config would deliver it, and the update notice.
		public static void Set(string key, object value) { s_Values[key] = value; }
		public static void RaiseUpdated() { Updated?.Invoke(); }

		internal static void Reset()
		{
			s_Values.Clear();
			Updated = null;
		}
	}
}
