/*
 * Component-wise arithmetic and conversions between Vector2 and Vector3; To2D drops z, and To3D
 * adds it, 0 unless given.
 */
using UnityEngine;

namespace Beldero.Utils
{
	public static class VectorExt
	{
		// component-wise division and multiplication
		public static Vector2 Div( this Vector2 a, Vector2 b ) => new Vector2( a.x/b.x, a.y/b.y );
		public static Vector2 Mul( this Vector2 a, Vector2 b ) => new Vector2( a.x*b.x, a.y*b.y );

		public static Vector2 To2D( this Vector3 v ) => new Vector2( v.x, v.y );
		public static Vector3 To3D( this Vector2 v, float z = 0 ) => new Vector3( v.x, v.y, z );
	}
}
