// Stand-in for TouchKit's TKPanRecognizer: once the tracked touches have moved the minimum distance (cm) it fires every move with deltaTranslation (pixels since the last move), and gestureCompleteEvent when the last finger lifts.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TKPanRecognizer : TKAbstractGestureRecognizer
{
	public event Action<TKPanRecognizer> gestureRecognizedEvent;
	public event Action<TKPanRecognizer> gestureCompleteEvent;

	public Vector2 deltaTranslation;

	readonly float _minDistanceToPanCm;
	float _totalDeltaMovementInCm;
	Vector2 _previousLocation;

	public TKPanRecognizer(float minPanDistanceCm = 0.5f)
	{
		_minDistanceToPanCm = minPanDistanceCm;
	}

	internal override void fireRecognizedEvent()
	{
		if (gestureRecognizedEvent != null)
			gestureRecognizedEvent(this);
	}

	internal override void touchesBegan(List<TKTouch> touches)
	{
		// Every touch that begins inside the frame joins the pan, whatever the state. TouchKit's
		// class checks them against minimumNumberOfTouches and maximumNumberOfTouches, which this
		// stub lacks.
		_trackingTouches.AddRange(touches);
		_previousLocation = touchLocation();
		if (state == TKGestureRecognizerState.Possible)
		{
			_totalDeltaMovementInCm = 0;
			state = TKGestureRecognizerState.Began;
		}
	}

	internal override void touchesMoved(List<TKTouch> touches)
	{
		var location = touchLocation();
		deltaTranslation = location - _previousLocation;
		_previousLocation = location;
		if (state == TKGestureRecognizerState.Began)
		{
			_totalDeltaMovementInCm += deltaTranslation.magnitude / TouchKit.instance.ScreenPixelsPerCm;
			if (_totalDeltaMovementInCm >= _minDistanceToPanCm)
				state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
		}
		else
		{
			state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
		}
	}

	internal override void touchesEnded(List<TKTouch> touches)
	{
		foreach (var touch in touches)
			_trackingTouches.Remove(touch);
		if (_trackingTouches.Count > 0)
		{
			_previousLocation = touchLocation();
			return;
		}
		if (state == TKGestureRecognizerState.RecognizedAndStillRecognizing && gestureCompleteEvent != null)
			gestureCompleteEvent(this);
		state = TKGestureRecognizerState.FailedOrEnded;
	}
}
