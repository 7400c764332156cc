/*
 * CPU painting for the tiled canvas. Each Paint call rounds the brush position to an absolute blit
 * origin, and the base class then picks the tiles the brush covers. Each of those tiles gets the
 * whole brush image in its pixmap, shifted by the tile's origin and combined per pixel by an
 * operation chosen from eraser mode and paint mode. The brush pixmap and skipmap are passed to the
 * PixmapPainter again only when the brush or its cached maps change. End copies each dirty tile's
 * pixmap into its front 2D texture.
 */
using UnityEngine;
using Color32 = UnityEngine.Color32;
using Beldero.Utils;

public class CanvasPainter_CPU : CanvasPainter
{
	//--------------------------
	// brush management

	int abs_blit_x;
	int abs_blit_y;

	bool prev_eraser_mode;

	CanvasPainterBrush PrevBrush;
	Pixmap<Color32> PrevBrush_CachedPixmap;
	SkipmapCache PrevBrush_CachedSkipmap;

	protected PixmapPainter pixmap_painter = new PixmapPainter();

	//--------------------------

	public CanvasPainter_CPU()
	{
		use_pixmap = true;
	}

	//--------------------------

	public Pixmap<Color32> BakedBrushPixmap => pixmap_painter.Brush;
	public uint[] Skipmap => pixmap_painter.Skipmap;
	public bool IsStroke => pixmap_painter.IsStroke; // useful for UI feedback

	/// <summary>
	/// Comparison is by reference, so a rebuilt CachedPixmap or CachedSkipmap on the same brush
	/// also counts as a change; a null Brush passes null maps.
	/// </summary>
	void CheckBrushChanges()
	{
		bool changed = PrevBrush != Brush;
		if(!changed && Brush != null)
		{
			changed |= PrevBrush_CachedPixmap != Brush.CachedPixmap;
			changed |= PrevBrush_CachedSkipmap != Brush.CachedSkipmap;
		}

		if(changed)
		{
			PrevBrush = Brush;
			PrevBrush_CachedPixmap = Brush != null ? Brush.CachedPixmap : null;
			PrevBrush_CachedSkipmap = Brush != null ? Brush.CachedSkipmap : null;
			pixmap_painter.SetBrush(PrevBrush_CachedPixmap, PrevBrush_CachedSkipmap);
		}
	}

	public int BlitX { get {return abs_blit_x;} }
	public int BlitY { get {return abs_blit_y;} }

	//--------------------------
	// CanvasPainter implementations

	protected override void OnBegin()
	{
		CheckBrushChanges();

		// prevent flow breaking before/after eraser mode switch
		if(EraserMode != prev_eraser_mode)
		{
			pixmap_painter.EndStroke();
		}

		prev_eraser_mode = EraserMode;
	}

	protected override void OnPaint( float fx, float fy )
	{
		CheckBrushChanges();

		if(pixmap_painter.Brush == null) return;

		// compute absolute coordinates for the blit brush
		abs_blit_x = Mathf.RoundToInt( fx ) - pixmap_painter.Brush.w/2;
		abs_blit_y = Mathf.RoundToInt( fy ) - pixmap_painter.Brush.h/2;

		// start stroke if button gets newly pressed
		pixmap_painter.Move( abs_blit_x, abs_blit_y, false );
	}

	protected override void OnPaintTile( float fx, float fy, TextureTile tile )
	{
		// draw the whole brush image into this tile,
		// because we already know which tiles should be updated
		int pmsz = tile.size-1;
		PaintPixmap( tile.pixmap, -tile.tx*pmsz, -tile.ty*pmsz );
	}

	protected override void UpdateTile( TextureTile tile )
	{
		// Relies on texture_front_2d, which exists because this class never sets use_render, so
		// tiles get Texture2D fronts.
		tile.pixmap.ToTexture( tile.texture_front_2d );
	}

	protected override void OnEnd() {}

	protected override void OnDispose()
	{
		pixmap_painter = null;

		PrevBrush = null;
		PrevBrush_CachedPixmap = null;
		PrevBrush_CachedSkipmap = null;

		src_pixels = null;
		dst_pixels = null;
	}

	//--------------------------
	// pixel paint

	internal static Color32[] src_pixels;
	internal static Color32[] dst_pixels;

	public void PaintPixmap( Pixmap<Color32> pixmap, int ofsX, int ofsY )
	{
		if(pixmap_painter.Brush == null) return;

		// add absolute position of Brush to the offset
		ofsX += abs_blit_x;
		ofsY += abs_blit_y;

		// These statics are shared by every instance for the duration of one blit. Pixel ops index
		// src_pixels by brush index j and dst_pixels by tile index i.
		src_pixels = pixmap_painter.Brush.pixels;
		dst_pixels = pixmap.pixels;

		// set the pixel operation for blit
		System.Action<int,int> pixel_op = null;
		if(EraserMode)
		{
			pixel_op = PaintOp_Erase;
		}
		else
		switch(PaintMode)
		{
			case PaintModes.AlphaMax:   pixel_op = PaintOp_AlphaMax; break;
			case PaintModes.Add:        pixel_op = PaintOp_Add; break;
			default:                    pixel_op = PaintOp_AlphaBlend; break;
		}

		// initiate Pixmap blitting
		pixmap_painter.Brush.Paint<Color32>( pixmap, ofsX, ofsY, pixel_op, Skipmap );

		src_pixels = null;
		dst_pixels = null;
	}

	internal static void PaintOp_Erase( int j, int i )
	{
		Color32 src = src_pixels[j];
		int sa = src.a;
		
		// Alpha blending routine
		Color32 dst = dst_pixels[i];
		// Source alpha removes destination alpha and leaves colors unchanged; for example,
		// dst.a=200 with sa=128 gives 200*127/255=99.
		dst.a = (byte)( sa != 255 ? (dst.a * (255-sa)) / 255 : 0 );
		dst_pixels[i] = dst;
	}

	internal static void PaintOp_AlphaBlend( int j, int i )
	{
		Color32 src = src_pixels[j];
		int sa = src.a;

		// An opaque source simply replaces the pixel. Otherwise colors are weighted by alphas
		// scaled by 255: with sa=128 over dst.a=255, src_a=32640 and dst_a=32385, so the result
		// alpha is 65025/255=255.
		if(sa == 255) { dst_pixels[i] = src; return; }

		Color32 dst = dst_pixels[i];
		int src_a = 255*sa;
		int dst_a = dst.a*(255-sa);
		int alpha = src_a + dst_a;
		dst.a = (byte)( alpha / 255 );
		dst.r = (byte)( (src.r*src_a + dst.r*dst_a) / alpha );
		dst.g = (byte)( (src.g*src_a + dst.g*dst_a) / alpha );
		dst.b = (byte)( (src.b*src_a + dst.b*dst_a) / alpha );
		dst_pixels[i] = dst;
	}

	internal static void PaintOp_AlphaMax( int j, int i )
	{
		Color32 src = src_pixels[j];
		int src_alpha = src.a;
		if(src_alpha == 255) { dst_pixels[i] = src; return; }

		Color32 dst = dst_pixels[i];
		int src_a = 255*src_alpha;
		int dst_a = dst.a*(255-src_alpha);
		int alpha = src_a + dst_a;
		// Keeps the larger alpha instead of compositing it, so repeated dabs never raise alpha
		// above the highest source alpha.
		if(src.a > dst.a) dst.a = src.a;
		dst.r = (byte)( (src.r*src_a + dst.r*dst_a) / alpha );
		dst.g = (byte)( (src.g*src_a + dst.g*dst_a) / alpha );
		dst.b = (byte)( (src.b*src_a + dst.b*dst_a) / alpha );
		dst_pixels[i] = dst;
	}

	internal static void PaintOp_Add( int j, int i )
	{
		Color32 src = src_pixels[j];
		Color32 dst = dst_pixels[i];

		int f;
		// Each channel is alpha-weighted, summed and clamped: dst r=100 a=255 plus src r=200 a=128
		// gives (25500+25600)/255=200.
		f = (dst.r * dst.a + src.r * src.a) / 255 ;
		dst.r = (byte)( f>=255 ? 255 : f );

		f = (dst.g * dst.a + src.g * src.a) / 255 ;
		dst.g = (byte)( f>=255 ? 255 : f );

		f = (dst.b * dst.a + src.b * src.a) / 255 ;
		dst.b = (byte)( f>=255 ? 255 : f );

		f = dst.a + src.a;
		dst.a = (byte)( f>=255 ? 255 : f );

		dst_pixels[i] = dst;
	}
}
