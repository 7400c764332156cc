using UnityEngine;

namespace Beldero.Utils
{
	// The skipmap of a brush pixmap, computed once: one bit per brush pixel, set where the brush is transparent.
	public class SkipmapCache
	{
		public readonly uint[] bits;

		public SkipmapCache( Pixmap<Color32> brush )
		{
			bits = new uint[ (brush.count + 31) >> 5 ];
			var px = brush.pixels;
			for( int j = 0; j < px.Length; j++ )
			{
				if(px[j].a == 0) bits[j >> 5] |= 1u << (j & 31);
			}
		}
	}
}
