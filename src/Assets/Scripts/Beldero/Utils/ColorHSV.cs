/*
 * Converts colours between RGB and HSV, carrying alpha through unchanged.
 */
using UnityEngine;

namespace Beldero.Utils
{
	// Colour as hue, saturation, value (all 0..1) and alpha.
	public struct ColorHSV
	{
		public float h;
		public float s;
		public float v;
		public float a;

		public static explicit operator ColorHSV( Color c )
		{
			var hsv = new ColorHSV();
			float max = Mathf.Max( c.r, Mathf.Max(c.g, c.b) );
			float min = Mathf.Min( c.r, Mathf.Min(c.g, c.b) );
			float d = max - min;
			hsv.v = max;
			// Black gets saturation 0 instead of dividing by zero.
			hsv.s = max > 0 ? d / max : 0;
			hsv.a = c.a;
			// Greys (d = 0) keep hue 0.
			if(d <= 0) return hsv;
			float h;
			if(max == c.r)      h = (c.g - c.b) / d;
			else if(max == c.g) h = 2 + (c.b - c.r) / d;
			else                h = 4 + (c.r - c.g) / d;
			// Hue is first found in sixths: pure blue (0,0,1) gives 4, so h = 4/6 ≈ 0.667.
			h /= 6;
			hsv.h = h < 0 ? h + 1 : h;
			return hsv;
		}

		public static explicit operator Color( ColorHSV hsv )
		{
			// The fractional part wraps the hue, so 1.0 acts as 0 and -0.25 as 0.75.
			float h6 = (hsv.h - Mathf.Floor(hsv.h)) * 6;
			int sector = Mathf.FloorToInt(h6);
			float f = h6 - sector;
			float v = hsv.v;
			float p = v * (1 - hsv.s);
			float q = v * (1 - hsv.s * f);
			float t = v * (1 - hsv.s * (1 - f));
			switch(sector)
			{
				case 0:  return new Color( v, t, p, hsv.a );
				case 1:  return new Color( q, v, p, hsv.a );
				case 2:  return new Color( p, v, t, hsv.a );
				case 3:  return new Color( p, q, v, hsv.a );
				case 4:  return new Color( t, p, v, hsv.a );
				// Sector 5, the last sixth between magenta and red.
				default: return new Color( v, p, q, hsv.a );
			}
		}
	}
}
