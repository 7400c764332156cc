using UnityEngine;
using Beldero.Utils;

// A round brush of a given size (diameter in canvas texels) and colour, baked into a pixmap on demand.
public class CanvasPainterBrush
{
	float brush_size = 1;
	Color32 color = UnityEngine.Color.white;

	Pixmap<Color32> cached_pixmap;
	SkipmapCache cached_skipmap;

	public float BrushSize
	{
		get { return brush_size; }
		set
		{
			if(value == brush_size) return;
			brush_size = value;
			Invalidate();
		}
	}

	public Color32 Color
	{
		get { return color; }
		set
		{
			if(value.r == color.r && value.g == color.g && value.b == color.b && value.a == color.a) return;
			color = value;
			Invalidate();
		}
	}

	public int Width { get { return CachedPixmap.w; } }
	public int Height { get { return CachedPixmap.h; } }

	// brush image: the colour with alpha scaled by how much of each texel the disc covers
	public Pixmap<Color32> CachedPixmap
	{
		get
		{
			if(cached_pixmap == null)
			{
				float radius = brush_size * 0.5f;
				int half = Mathf.Max( 0, Mathf.CeilToInt(radius - 0.5f) );
				int n = half*2 + 1;
				var pm = new Pixmap<Color32>( n, n );
				for( int y = 0; y < n; y++ )
				{
					for( int x = 0; x < n; x++ )
					{
						float d = new Vector2( x-half, y-half ).magnitude;
						float coverage = Mathf.Clamp01( radius + 0.5f - d );
						pm[x,y] = color.SetA( (byte)Mathf.RoundToInt(color.a * coverage) );
					}
				}
				cached_pixmap = pm;
			}
			return cached_pixmap;
		}
	}

	public SkipmapCache CachedSkipmap
	{
		get
		{
			if(cached_skipmap == null) cached_skipmap = new SkipmapCache( CachedPixmap );
			return cached_skipmap;
		}
	}

	void Invalidate()
	{
		cached_pixmap = null;
		cached_skipmap = null;
	}
}
