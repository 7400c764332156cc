// Stand-in for TouchKit's TKRect: a rectangle in screen pixels that bounds where a gesture may start.
using UnityEngine;

public struct TKRect
{
	public float x, y, width, height;

	public TKRect(float width, float height, Vector2 center)
	{
		x = center.x - width / 2;
		y = center.y - height / 2;
		this.width = width;
		this.height = height;
	}

	public bool contains(Vector2 point)
	{
		return x <= point.x && point.x <= x + width && y <= point.y && point.y <= y + height;
	}
}
