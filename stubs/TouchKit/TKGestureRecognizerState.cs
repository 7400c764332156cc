// Stand-in for TouchKit's TKGestureRecognizerState: where a gesture recogniser is in recognising its gesture.
public enum TKGestureRecognizerState
{
	Possible,
	Began,
	FailedOrEnded,
	RecognizedAndStillRecognizing,
	Recognized
}
