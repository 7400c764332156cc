/*
 * Integer pair with value equality; converting from Vector2 floors each component, so (-0.5, 1.7)
 * becomes (-1, 1), not (0, 1).
 */
using UnityEngine;

namespace Beldero.Utils
{
	// Integer 2D vector: pixel and tile coordinates, usable as a dictionary key.
	public struct Vector2i : System.IEquatable<Vector2i>
	{
		public int x;
		public int y;

		public Vector2i( int x, int y )
		{
			this.x = x;
			this.y = y;
		}

		public int min { get { return Mathf.Min(x,y); } }
		public int max { get { return Mathf.Max(x,y); } }

		// pixel containing the point
		public static explicit operator Vector2i( Vector2 v )
			=> new Vector2i( Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y) );

		public static implicit operator Vector2( Vector2i v )
			=> new Vector2( v.x, v.y );

		public static bool operator ==( Vector2i a, Vector2i b ) => a.x == b.x && a.y == b.y;
		public static bool operator !=( Vector2i a, Vector2i b ) => !(a == b);

		public bool Equals( Vector2i other ) => this == other;
		public override bool Equals( object obj ) => obj is Vector2i v && this == v;
		/// <summary>
		/// Scales each coordinate by a large constant and XORs the results; equal vectors always
		/// get equal hashes, as dictionary keys require.
		/// </summary>
		public override int GetHashCode() => x * 73856093 ^ y * 19349663;
	}
}
