using UnityEngine;

namespace Beldero.Utils
{
	// A plain 2D image of w*h values, rows from the bottom up (as Texture2D pixels).
	public class Pixmap<T>
	{
		public int w;
		public int h;
		public T[] pixels;

		public Pixmap( int w, int h )
		{
			this.w = w;
			this.h = h;
			pixels = new T[w*h];
		}

		public Pixmap( int w, int h, T fill ) : this( w, h )
		{
			Fill(fill);
		}

		public int count { get { return pixels.Length; } }
		public int width { get { return w; } }
		public Vector2i size { get { return new Vector2i(w,h); } }

		public T this[ int x, int y ]
		{
			get { return pixels[x + y*w]; }
			set { pixels[x + y*w] = value; }
		}

		// the value at x,y, or the default outside the pixmap
		public T Get( int x, int y, T outside )
		{
			if(x < 0 || y < 0 || x >= w || y >= h) return outside;
			return pixels[x + y*w];
		}

		public void Fill( T value )
		{
			System.Array.Fill( pixels, value );
		}

		public Pixmap<T> Copy()
		{
			var pm = new Pixmap<T>( w, h );
			System.Array.Copy( pixels, pm.pixels, pixels.Length );
			return pm;
		}

		// copy src into this pixmap with its left-bottom corner at x,y (clipped)
		public void Blit( Pixmap<T> src, int x, int y )
		{
			int x0 = Mathf.Max(x, 0), x1 = Mathf.Min(x + src.w, w);
			int y0 = Mathf.Max(y, 0), y1 = Mathf.Min(y + src.h, h);
			if(x1 <= x0) return;
			for( int yy = y0; yy < y1; yy++ )
			{
				System.Array.Copy( src.pixels, (x0-x) + (yy-y)*src.w, pixels, x0 + yy*w, x1-x0 );
			}
		}

		// For every pixel of this pixmap (the brush) placed with its left-bottom corner at x,y of dst,
		// call pixel_op(brush index, dst index), except where the skipmap has the brush pixel's bit set.
		public void Paint<U>( Pixmap<U> dst, int x, int y, System.Action<int,int> pixel_op, uint[] skipmap )
		{
			int x0 = Mathf.Max(x, 0), x1 = Mathf.Min(x + w, dst.w);
			int y0 = Mathf.Max(y, 0), y1 = Mathf.Min(y + h, dst.h);
			for( int yy = y0; yy < y1; yy++ )
			{
				for( int xx = x0; xx < x1; xx++ )
				{
					int j = (xx-x) + (yy-y)*w;
					if( (skipmap[j >> 5] & (1u << (j & 31))) != 0 ) continue;
					pixel_op( j, xx + yy*dst.w );
				}
			}
		}

		// the pixels of a readable texture (Color32 pixmaps)
		public static explicit operator Pixmap<T>( Texture tex )
		{
			var tex2d = (Texture2D)tex;
			var pm = new Pixmap<T>( 0, 0 );
			pm.w = tex2d.width;
			pm.h = tex2d.height;
			pm.pixels = (T[])(object)tex2d.GetPixels32();
			return pm;
		}
	}
}
