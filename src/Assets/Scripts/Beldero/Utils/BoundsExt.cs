using UnityEngine;

namespace Beldero.Utils
{
	/// <summary>
	/// Bounds helpers for 2D layout. The z extent is dropped.
	/// </summary>
	public static class BoundsExt
	{
		// the XY rectangle of the bounds
		public static Rect ToRect( this Bounds b ) => new Rect( b.min.x, b.min.y, b.size.x, b.size.y );
	}
}
