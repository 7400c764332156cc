using UnityEngine;

// The page's screenshotter as the GUI asks it: nothing here takes screenshots, so none is ever being encoded.
public class Screenshotter : MonoBehaviour
{
	public enum EncodingState
	{
		None
	}

	public static EncodingState ScreenshotEncodingState { get; }
}
