// Stand-in for Unity's AnalyticsResult (engine stand-in): the answer of Analytics.CustomEvent.
namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok = 0
	}
}
