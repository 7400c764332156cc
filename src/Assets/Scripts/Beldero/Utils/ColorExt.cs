/*
 * Colour helpers that replace alpha and pack a Color32 into one int as 0xRRGGBBAA and back.
 */
using UnityEngine;

namespace Beldero.Utils
{
	public static class ColorExt
	{
		// the same colour with another alpha
		public static Color SetA( this Color c, float a )
		{
			c.a = a;
			return c;
		}

		public static Color32 SetA( this Color32 c, byte a )
		{
			c.a = a;
			return c;
		}

		// packed as 0xRRGGBBAA
		public static int ToRGBA( Color32 c )
			=> (c.r << 24) | (c.g << 16) | (c.b << 8) | c.a;

		/// <summary>
		/// The byte casts drop the sign bits, so negative values with r &gt;= 128 unpack correctly.
		/// </summary>
		public static Color32 FromRGBA( int rgba )
			=> new Color32( (byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba );
	}
}
