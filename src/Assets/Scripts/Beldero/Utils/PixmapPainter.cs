using System.Collections.Generic;
using UnityEngine;

namespace Beldero.Utils
{
	// Places a brush pixmap along a stroke. For each dab it gives the Skipmap of brush pixels not to paint:
	// the brush's transparent pixels, and those that an earlier dab of the same stroke already painted
	// at least as opaque, so that overlapping dabs do not paint a pixel twice.
	public class PixmapPainter
	{
		public Pixmap<Color32> Brush { get; private set; }
		public uint[] Skipmap { get; private set; }
		public bool IsStroke { get; private set; }

		SkipmapCache brush_skipmap;
		int stroke_frame = -1;

		// highest brush alpha painted so far in the stroke, by absolute pixel
		readonly Dictionary<Vector2i,byte> stroke_alpha = new Dictionary<Vector2i,byte>();

		public void SetBrush( Pixmap<Color32> brush, SkipmapCache skipmap )
		{
			Brush = brush;
			brush_skipmap = skipmap;
			Skipmap = null;
		}

		// place the brush with its left-bottom corner at x,y;
		// a stroke starts anew when asked, when none runs, or when a mouse button gets newly pressed
		public void Move( int x, int y, bool new_stroke )
		{
			bool pressed = Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1);
			if( new_stroke || !IsStroke || (pressed && stroke_frame != Time.frameCount) )
			{
				EndStroke();
				IsStroke = true;
				stroke_frame = Time.frameCount;
			}

			var skip = (uint[])brush_skipmap.bits.Clone();
			var px = Brush.pixels;
			int bw = Brush.w;
			for( int j = 0; j < px.Length; j++ )
			{
				if( (skip[j >> 5] & (1u << (j & 31))) != 0 ) continue;
				var key = new Vector2i( x + j % bw, y + j / bw );
				byte a = px[j].a;
				byte painted;
				if( stroke_alpha.TryGetValue(key, out painted) && painted >= a )
					skip[j >> 5] |= 1u << (j & 31);
				else
					stroke_alpha[key] = a;
			}
			Skipmap = skip;
		}

		public void EndStroke()
		{
			IsStroke = false;
			stroke_alpha.Clear();
		}
	}
}
