using UnityEngine;

// Takes the page's screenshots; while one is being encoded the GUI keeps its screenshot widget off.
public class Screenshotter : MonoBehaviour
{
	public enum EncodingState
	{
		None,
		Encoding
	}

	public static EncodingState ScreenshotEncodingState { get; private set; }
}
