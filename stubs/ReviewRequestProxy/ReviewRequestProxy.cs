// Stand-in for the native store-review plugin ReviewRequestProxy (Google Play in-app review): available from Android 5.0 (API 21); a request shows nothing here.
public static class ReviewRequestProxy
{
	public static bool CanRequestReview()
	{
		return SysUtilsProxy.apiLevel >= 21;
	}

	public static void RequestReview()
	{
	}
}
