using UnityEngine;

namespace Beldero.Utils
{
	// Operations on colour pixmaps: resampling, raw bytes, textures, dithering.
	public static class PixmapExt
	{
		// the pixmap scaled to w2*h2, sampled bilinearly (or from the nearest pixel)
		public static Pixmap<Color32> Resampled( this Pixmap<Color32> pm, int w2, int h2, bool nearest )
		{
			var result = new Pixmap<Color32>( w2, h2 );
			float sx = (float)pm.w / w2;
			float sy = (float)pm.h / h2;
			for( int y = 0; y < h2; y++ )
			{
				float fy = Mathf.Clamp( (y + 0.5f) * sy - 0.5f, 0, pm.h-1 );
				int y0 = (int)fy;
				int y1 = Mathf.Min( y0+1, pm.h-1 );
				float ty = fy - y0;
				for( int x = 0; x < w2; x++ )
				{
					float fx = Mathf.Clamp( (x + 0.5f) * sx - 0.5f, 0, pm.w-1 );
					int x0 = (int)fx;
					int x1 = Mathf.Min( x0+1, pm.w-1 );
					float tx = fx - x0;
					if(nearest)
					{
						result.pixels[x + y*w2] = pm[ Mathf.RoundToInt(fx), Mathf.RoundToInt(fy) ];
						continue;
					}
					Color c0 = Color.Lerp( pm[x0,y0], pm[x1,y0], tx );
					Color c1 = Color.Lerp( pm[x0,y1], pm[x1,y1], tx );
					result.pixels[x + y*w2] = Color.Lerp( c0, c1, ty );
				}
			}
			return result;
		}

		public static byte[] ToBytes( this Pixmap<Color32> pm, TextureFormat format )
			=> pm.ToBytes( null, 0, format );

		// raw texture data (RGBA32 or RGBA4444) written into bytes at offset (a new array when bytes is null)
		public static byte[] ToBytes( this Pixmap<Color32> pm, byte[] bytes, int offset, TextureFormat format )
		{
			var px = pm.pixels;
			int n = px.Length;
			if(format == TextureFormat.RGBA4444)
			{
				if(bytes == null) bytes = new byte[offset + n*2];
				for( int i = 0; i < n; i++ )
				{
					var c = px[i];
					bytes[offset + i*2]     = (byte)( (To4(c.b) << 4) | To4(c.a) );
					bytes[offset + i*2 + 1] = (byte)( (To4(c.r) << 4) | To4(c.g) );
				}
				return bytes;
			}
			if(bytes == null) bytes = new byte[offset + n*4];
			for( int i = 0; i < n; i++ )
			{
				var c = px[i];
				int k = offset + i*4;
				bytes[k] = c.r;
				bytes[k+1] = c.g;
				bytes[k+2] = c.b;
				bytes[k+3] = c.a;
			}
			return bytes;
		}

		static int To4( byte v ) => (v * 15 + 127) / 255;

		public static void FromBytes( this Pixmap<Color32> pm, byte[] bytes, TextureFormat format )
			=> pm.FromBytes( bytes, 0, format );

		// read raw texture data (RGBA32 or RGBA4444) from bytes at offset
		public static void FromBytes( this Pixmap<Color32> pm, byte[] bytes, int offset, TextureFormat format )
		{
			var px = pm.pixels;
			int n = px.Length;
			if(format == TextureFormat.RGBA4444)
			{
				for( int i = 0; i < n; i++ )
				{
					int lo = bytes[offset + i*2];
					int hi = bytes[offset + i*2 + 1];
					px[i] = new Color32( (byte)((hi >> 4) * 17), (byte)((hi & 15) * 17), (byte)((lo >> 4) * 17), (byte)((lo & 15) * 17) );
				}
				return;
			}
			for( int i = 0; i < n; i++ )
			{
				int k = offset + i*4;
				px[i] = new Color32( bytes[k], bytes[k+1], bytes[k+2], bytes[k+3] );
			}
		}

		// upload into a texture of the same size
		public static void ToTexture( this Pixmap<Color32> pm, Texture2D tex )
		{
			tex.SetPixels32( pm.pixels );
			tex.Apply( false );
		}

		// a new RGBA32 texture with the pixels
		public static Texture2D ToTexture( this Pixmap<Color32> pm, bool mipmap )
		{
			var tex = new Texture2D( pm.w, pm.h, TextureFormat.RGBA32, mipmap );
			tex.wrapMode = TextureWrapMode.Clamp;
			tex.SetPixels32( pm.pixels );
			tex.Apply( mipmap );
			return tex;
		}

		// quantize to the palette in place, spreading each pixel's error to its neighbours (Floyd-Steinberg)
		public static void FloydSteinberg( this Pixmap<Color32> pm, Color32Palette palette )
		{
			int w = pm.w;
			var err = new int[w+2, 4];		// error carried into the current row
			var next = new int[w+2, 4];		// error carried into the next row
			for( int y = 0; y < pm.h; y++ )
			{
				for( int x = 0; x < w; x++ )
				{
					var c = pm[x,y];
					for( int ch = 0; ch < 4; ch++ )
					{
						int v = (ch == 0 ? c.r : ch == 1 ? c.g : ch == 2 ? c.b : c.a) + err[x+1,ch] / 16;
						int q = palette.Nearest( v, ch );
						int e = v - q;
						err[x+2,ch] += e * 7;
						next[x,ch] += e * 3;
						next[x+1,ch] += e * 5;
						next[x+2,ch] += e;
						if(ch == 0) c.r = (byte)q; else if(ch == 1) c.g = (byte)q; else if(ch == 2) c.b = (byte)q; else c.a = (byte)q;
					}
					pm[x,y] = c;
				}
				var t = err; err = next; next = t;
				System.Array.Clear( next, 0, next.Length );
			}
		}
	}
}
