// Stand-in for TouchKit's TKSwipeDirection: the eight directions a swipe is classed into (y up, as screen positions), as flags.
[System.Flags]
public enum TKSwipeDirection
{
	Left = 1 << 0,
	Right = 1 << 1,
	Up = 1 << 2,
	Down = 1 << 3,
	UpLeft = 1 << 4,
	DownLeft = 1 << 5,
	UpRight = 1 << 6,
	DownRight = 1 << 7,
	Horizontal = Left | Right
}
