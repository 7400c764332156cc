// Stand-in for TouchKit's TKSwipeRecognizer: a nearly straight move of at least the minimum distance (cm) within the time to swipe, in one of the wanted directions; recognised while the finger moves, with its velocity in cm/s.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TKSwipeRecognizer : TKAbstractGestureRecognizer
{
	public event Action<TKSwipeRecognizer> gestureRecognizedEvent;

	public float swipeVelocity { get; private set; }
	public TKSwipeDirection completedSwipeDirection { get; private set; }

	static readonly TKSwipeDirection[] Directions = {
		TKSwipeDirection.Right, TKSwipeDirection.UpRight, TKSwipeDirection.Up, TKSwipeDirection.UpLeft,
		TKSwipeDirection.Left, TKSwipeDirection.DownLeft, TKSwipeDirection.Down, TKSwipeDirection.DownRight
	};

	readonly TKSwipeDirection _swipesToDetect;
	readonly float _minimumDistanceCm;
	readonly float _timeToSwipe;
	readonly List<Vector2> _points = new List<Vector2>();
	float _startTime;

	public TKSwipeRecognizer(TKSwipeDirection swipesToDetect, float minimumDistanceCm, float timeToSwipe)
	{
		_swipesToDetect = swipesToDetect;
		_minimumDistanceCm = minimumDistanceCm;
		_timeToSwipe = timeToSwipe;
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
		_trackingTouches.Add(touches[0]);
		_points.Clear();
		_points.Add(touches[0].position);
		_startTime = Time.time;
		state = TKGestureRecognizerState.Began;
	}

	internal override void touchesMoved(List<TKTouch> touches)
	{
		_points.Add(touches[0].position);
		if (Time.time - _startTime > _timeToSwipe)
			state = TKGestureRecognizerState.FailedOrEnded;
		else if (checkForSwipeCompletion())
			state = TKGestureRecognizerState.Recognized;
	}

	internal override void touchesEnded(List<TKTouch> touches)
	{
		state = TKGestureRecognizerState.FailedOrEnded;
	}

	bool checkForSwipeCompletion()
	{
		var ideal = _points[_points.Count - 1] - _points[0];
		float idealDistanceCm = ideal.magnitude / TouchKit.instance.ScreenPixelsPerCm;
		if (idealDistanceCm < _minimumDistanceCm)
			return false;

		// a path more than 10% longer than the straight line is a curve, not a swipe
		float realDistance = 0;
		for (int i = 1; i < _points.Count; i++)
			realDistance += (_points[i] - _points[i - 1]).magnitude;
		if (realDistance > ideal.magnitude * 1.1f)
			return false;

		swipeVelocity = idealDistanceCm / (Time.time - _startTime);
		float angle = System.MathF.Atan2(ideal.y, ideal.x) * Mathf.Rad2Deg;
		completedSwipeDirection = Directions[(Mathf.RoundToInt(angle / 45f) + 8) % 8];
		return (completedSwipeDirection & _swipesToDetect) != 0;
	}
}
