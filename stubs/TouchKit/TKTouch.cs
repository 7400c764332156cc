// Stand-in for TouchKit's TKTouch: one finger (or the mouse) as the recognisers see it, kept per fingerId from frame to frame.
using UnityEngine;

public class TKTouch
{
	public Vector2 position;
	public Vector2 startPosition;
	public TouchPhase phase;

	public TKTouch populate(TouchPhase phase, Vector2 position)
	{
		if (phase == TouchPhase.Began)
			startPosition = this.position = position;
		this.position = position;
		this.phase = phase;
		return this;
	}
}
