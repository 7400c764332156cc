// Stand-in for TouchKit's TKTapRecognizer: a touch that ends within the maximum duration without moving farther than the maximum distance (cm) from where it began.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TKTapRecognizer : TKAbstractGestureRecognizer
{
	public event Action<TKTapRecognizer> gestureRecognizedEvent;

	readonly float _maxDurationForTapConsideration;
	readonly float _maxDeltaMovementForTapConsiderationCm;
	float _touchBeganTime;

	public TKTapRecognizer(float maxDurationForTapConsideration, float maxDeltaMovementForTapConsiderationCm)
	{
		_maxDurationForTapConsideration = maxDurationForTapConsideration;
		_maxDeltaMovementForTapConsiderationCm = maxDeltaMovementForTapConsiderationCm;
	}

	internal override void fireRecognizedEvent()
	{
		if (gestureRecognizedEvent != null)
			gestureRecognizedEvent(this);
	}

	internal override void touchesBegan(List<TKTouch> touches)
	{
		if (state != TKGestureRecognizerState.Possible)
			return;
		// Only the first began touch is tracked, and one tap ends the gesture. TouchKit's class
		// also has numberOfTouchesRequired and numberOfTapsRequired.
		_trackingTouches.Add(touches[0]);
		_touchBeganTime = Time.time;
		state = TKGestureRecognizerState.Began;
	}

	internal override void touchesMoved(List<TKTouch> touches)
	{
		var touch = touches[0];
		if ((touch.position - touch.startPosition).magnitude / TouchKit.instance.ScreenPixelsPerCm > _maxDeltaMovementForTapConsiderationCm)
			state = TKGestureRecognizerState.FailedOrEnded;
	}

	internal override void touchesEnded(List<TKTouch> touches)
	{
		state = Time.time <= _touchBeganTime + _maxDurationForTapConsideration
			? TKGestureRecognizerState.Recognized : TKGestureRecognizerState.FailedOrEnded;
	}
}
