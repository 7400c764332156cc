// Stand-in for the native store-review plugin ReviewRequestProxy (Google Play in-app review): available from Android 5.0 (API 21); a request is only recorded for the host to read.
public static class ReviewRequestProxy
{
	/// <summary>How many times the store's review dialog was asked for.</summary>
	public static int requestCount;

	public static bool CanRequestReview()
	{
		return SysUtilsProxy.apiLevel >= 21;
	}

	public static void RequestReview()
	{
		requestCount++;
	}
}
