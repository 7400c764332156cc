// Stand-in for TouchKit's TKAbstractGestureRecognizer: hands a recogniser the touches that begin inside its boundaryFrame and then the moves and ends of the touches it tracks; fires its event on recognition.
using System.Collections.Generic;
using UnityEngine;

public abstract class TKAbstractGestureRecognizer
{
	public TKRect? boundaryFrame = null;
	protected List<TKTouch> _trackingTouches = new List<TKTouch>();
	TKGestureRecognizerState _state = TKGestureRecognizerState.Possible;

	public TKGestureRecognizerState state
	{
		get { return _state; }
		set
		{
			_state = value;
			if (value == TKGestureRecognizerState.Recognized || value == TKGestureRecognizerState.RecognizedAndStillRecognizing)
				fireRecognizedEvent();
			if (value == TKGestureRecognizerState.Recognized || value == TKGestureRecognizerState.FailedOrEnded)
			{
				_state = TKGestureRecognizerState.Possible;
				_trackingTouches.Clear();
			}
		}
	}

	internal void recognizeTouches(List<TKTouch> touches)
	{
		var began = touches.FindAll(t => t.phase == TouchPhase.Began && (boundaryFrame == null || boundaryFrame.Value.contains(t.position)));
		if (began.Count > 0)
			touchesBegan(began);
		var moved = touches.FindAll(t => t.phase == TouchPhase.Moved && _trackingTouches.Contains(t));
		if (moved.Count > 0)
			touchesMoved(moved);
		var ended = touches.FindAll(t => (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) && _trackingTouches.Contains(t));
		if (ended.Count > 0)
			touchesEnded(ended);
	}

	/// <summary>The average position of the tracked touches in screen pixels.</summary>
	public Vector2 touchLocation()
	{
		var sum = Vector2.zero;
		foreach (var touch in _trackingTouches)
			sum += touch.position;
		return sum / _trackingTouches.Count;
	}

	internal abstract void fireRecognizedEvent();
	internal abstract void touchesBegan(List<TKTouch> touches);
	internal virtual void touchesMoved(List<TKTouch> touches) { }
	internal virtual void touchesEnded(List<TKTouch> touches) { }
}
