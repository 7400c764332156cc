// Stand-in for Unity's Analytics (engine stand-in): custom events are logged and kept in SentEvents for the host to read.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		// Host side: every event sent, in order; emptied by Engine.Reset.
		public static readonly List<(string name, IDictionary<string, object> data)> SentEvents = new List<(string, IDictionary<string, object>)>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			SentEvents.Add((customEventName, eventData));
			var fields = new List<string>();
			foreach (KeyValuePair<string, object> pair in eventData) fields.Add(pair.Key + "=" + pair.Value);
			Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", fields) + "}");
			return AnalyticsResult.Ok;
		}
	}
}
