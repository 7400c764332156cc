using UnityEngine;
using System.Collections.Generic;
using Beldero.Utils;

using IntRect = Beldero.Utils.IntRect;

// ---------------------------------------------------------------------------
// General concept of the brush and canvas interaction:
//
// - Brush coordinates go from left-bottom (0,0) to right-top (W-1,H-1),
//   thus all-integer coords are at TEXEL CORNERS, while
//   half-integer positions are at texel CENTERS.
//
// - The abs X coordinate of the left side of Tile tx is at:
//      FX = tx*(TS-1),
//   where TS is the Tile Size in texels,
//   left edge of the whole canvas texture is at x=0 and its right edge is at
//   x = Tx*(TS-1), where Tx is the number of tiles. Likewise for Y coordinates.
//
// - The Tile canvas texture coordinates, held in a single Vector2i structure,
//   is a point of Tile's left-bottom corner in the Canvas Texture coords.


// Tile canvas provides tiled image blitting system.

// Drawing routine:
//  - click: Begin, Paint, End
//  - drag:  Begin, Paint, Paint, ..., End
//
// 1. CPU version:
//  - CPU blitting to tiled Pixmaps
//
// 2. GPU version:
//  - multi-pass rendering using stacked textures
//  - two render targets: Front and Back
//  - at the end of the canvas drawing phase, the result must be GRABBED
//    into the managed texture


public abstract class CanvasPainter
{
	// References
	public CanvasPainterBrush Brush;
	/// <summary>
	/// Tile keys that are missing here, or whose value is false, are never created by PaintAction
	/// or TileAction. Tiles that already exist are painted regardless.
	/// </summary>
	public Dictionary<Vector2i,bool> AllowedTiles;

	protected bool use_render;
	protected bool use_back;
	protected bool use_pixmap;

	// resolution of each canvas tile
	public int TileSize = 64;

	public enum PaintModes
	{
		Alpha,
		AlphaMax,
		Add
	}

	// Output
	public Dictionary<Vector2i,TextureTile> Tiles = new Dictionary<Vector2i,TextureTile>();
	public LinkedList<TextureTile> DirtyTiles = new LinkedList<TextureTile>();

	//----------------------

	protected CanvasPainter() {}

	//--------------------------
	// properties

	public Transform Parent { get; set; }
	public Material CanvasMaterial { get; set; }
	public Color32 BackgroundColor = Color.gray;	// solid background color

	public bool EraserMode { get; set; }
	public PaintModes PaintMode { get; set; }

	/// <summary>
	/// Each call builds a new Material and marks it with RuntimeAssets.MarkGC. PaintAction,
	/// TileAction and Paint call this only while CanvasMaterial is null.
	/// </summary>
	public static Material DefaultCanvasMaterial()
		=> RuntimeAssets.MarkGC( new Material(Shader.Find("Painter/CanvasTransparentShader")), true ); // requires shader copy due to emissive masking

	

	//--------------------------
	// implemented in renderer-dependent descendants:

	public void Begin()
	{
		OnBegin();
	}

	/// <summary>
	/// x,y use brush coordinates, where integers fall on texel corners and half-integers on texel
	/// centers.
	/// </summary>
	public void Paint( float x, float y )
	{
		if(CanvasMaterial == null) CanvasMaterial = DefaultCanvasMaterial();

		OnPaint(x,y);
		if(Brush == null) return;

		float dx = Brush.Width*0.5f;
		float dy = Brush.Height*0.5f;
		var r = default(IntRect);
		// The -0.5 shifts the position from texel-center to texel-index space. Example: x=10.5 and
		// Brush.Width=4 give xMin=floor(8)=8 and xMax=floor(12)=12.
		r.xMin = (int)Mathf.Floor( x - 0.5f - dx );
		r.yMin = (int)Mathf.Floor( y - 0.5f - dy );
		r.xMax = (int)Mathf.Floor( x - 0.5f + dx );
		r.yMax = (int)Mathf.Floor( y - 0.5f + dy );

		PaintAction(
			r,
			(tile)=>{
				OnPaintTile(x,y,tile);
			}
			// no forbidden tiles at this point
		);
	}

	// returns number of updated tiles
	public int End()
	{
		OnEnd();

		int n_tiles = DirtyTiles.Count;
		foreach(var tile in DirtyTiles)
		{
			// UpdateTile runs before the flag is cleared, so an override still sees the tile as
			// dirty.
			UpdateTile(tile);
			tile.is_dirty = false;
		}
		DirtyTiles.Clear();
		return n_tiles;
	}
	
	protected virtual void OnBegin() {}
	protected virtual void OnPaint( float x, float y ) {}
	protected virtual void OnPaintTile( float x, float y, TextureTile tile ) {}
	protected virtual void UpdateTile( TextureTile tile ) {}
	protected virtual void OnEnd() {}

	//--------------------------
	// internals
	
	// methods for external accessors

	// x,y coords must be relative to the canvas,
	// which is useful for redoing stroke actions etc.

	// If the painter is initialized with some allowed_tiles,
	// only those tiles which are present in the dict, are painted. 

	public void InitFromPixmap( Pixmap<Color32> pm, int x, int y, Dictionary<Vector2i,bool> allowed_tiles=null )
	{
		var r = default(IntRect);
		r.xMin = x;
		r.yMin = y;
		// The rect spans the pixmap's extent placed at x,y in canvas coordinates. Each tile then
		// clips the blit itself.
		r.xMax = x + pm.w;
		r.yMax = y + pm.h;

		PaintAction(
			r,
			(tile)=>{
				tile.Blit( pm, x, y );
			},
			allowed_tiles
		);
	}

	/// <summary>
	/// Tiles are spaced TileSize-1 apart because neighbours share their border texels.
	/// </summary>
	public void PaintAction( IntRect r, System.Action<TextureTile> paint_tile, Dictionary<Vector2i,bool> allowed_tiles=null )
	{
		if(CanvasMaterial == null) CanvasMaterial = DefaultCanvasMaterial();

		// An explicit allowed_tiles replaces AllowedTiles; it does not narrow it.
		if(allowed_tiles == null) allowed_tiles = AllowedTiles;

		// must be assigned before Begin() from the painter:
		TextureTile.BackgroundColor = BackgroundColor;

		// find tile X range
		// tile bounds include four tile corners, thus -1 is needed
		float size_corr = TileSize-1;
		// Example with TileSize 64: size_corr is 63, so x=125 falls in tile 1 and x=126 in tile 2.
		// Negative coordinates floor to negative tile indices.
		int tx0 = Mathf.FloorToInt( r.xMin / size_corr );
		int ty0 = Mathf.FloorToInt( r.yMin / size_corr );
		int tx1 = Mathf.FloorToInt( r.xMax / size_corr );
		int ty1 = Mathf.FloorToInt( r.yMax / size_corr );

		// quick texture blit
		for( int ty=ty0; ty<=ty1; ty++ )
		{
			for( int tx=tx0; tx<=tx1; tx++ )
			{
				var key = new Vector2i(tx,ty);
				TextureTile tile = null;
				if(!Tiles.TryGetValue(key,out tile))
				{
					// Tiles are never created in eraser mode.
					if(EraserMode) continue;
					// if an allowed mask is fed, clip all other tiles
					if( allowed_tiles != null && !allowed_tiles.Get(key,false) ) continue;

					tile = new TextureTile( tx, ty, TileSize, Parent, CanvasMaterial );
					tile.InitTextures( use_render, use_back, use_pixmap );
					Tiles.Add(key,tile);
				}

				if(tile != null)
				{
					// paint individual tile
					paint_tile(tile);

					// accumulate for a later bulk update
					if(!tile.is_dirty)
					{
						DirtyTiles.AddLast(tile);
						tile.is_dirty = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// This is the single-tile form of PaintAction. It follows the same creation, clipping and
	/// dirty-queue rules.
	/// </summary>
	public void TileAction( int tx, int ty, System.Action<TextureTile> paint_tile, Dictionary<Vector2i,bool> allowed_tiles=null )
	{
		if(CanvasMaterial == null) CanvasMaterial = DefaultCanvasMaterial();

		if(allowed_tiles == null) allowed_tiles = AllowedTiles;

		// must be assigned before Begin() from the painter:
		TextureTile.BackgroundColor = BackgroundColor;

		var key = new Vector2i(tx,ty);
		TextureTile tile = null;
		if(!Tiles.TryGetValue(key,out tile))
		{
			if(EraserMode) return;

			// if an allowed mask is fed, clip all other tiles
			if( allowed_tiles != null && !allowed_tiles.Get(key,false) ) return;

			tile = new TextureTile( tx, ty, TileSize, Parent, CanvasMaterial );
			tile.InitTextures( use_render, use_back, use_pixmap );
			Tiles.Add(key,tile);
		}

		if(tile != null)
		{
			// paint individual tile
			paint_tile(tile);

			// accumulate for a later bulk update
			if(!tile.is_dirty)
			{
				DirtyTiles.AddLast(tile);
				tile.is_dirty = true;
			}
		}
	}

	// delete {tiles not present in the allowed set}
	public void IntersectTileSet( Dictionary<Vector2i,bool> allowed_tiles )
	{
		// list all tiles
		// delete all tiles that are not in the set
		var all_keys = new List<Vector2i>( Tiles.Keys );
		foreach(var key in all_keys)
		{
			if( allowed_tiles.ContainsKey(key) ) continue;
			TextureTile t = Tiles[key];
			t.Dispose();
			Tiles.Remove(key);
		}
	}

	/// <summary>
	/// OnDispose runs first so descendants can drop their state. A repeat call finds Tiles null and
	/// returns after OnDispose.
	/// </summary>
	public void Dispose()
	{
		OnDispose();
		if(Tiles == null) return;

		CanvasMaterial = ObjectUtils.Dispose( CanvasMaterial );

		foreach(var tile in Tiles.Values)
		{
			tile.Dispose();
		}
		Tiles.Clear();
		Tiles = null;
		AllowedTiles = null;
		DirtyTiles = null;
		Brush = null;
		Parent = null;
	}

	protected virtual void OnDispose() {}


	//-----------------------------------
	// Tile Set structure

	public class TextureTile
	{
		public int size;
		public bool is_dirty;

		public RenderTexture texture_front_rt;		// render-to-texture for GPU version
		public RenderTexture texture_back_rt;		// render-to-texture for GPU version

		public static Pool<RenderTexture> Pool_RenderTexture = new Pool<RenderTexture>(
			new Gate_RenderTexture(),
			"CanvasPainter.TextureTile[RenderTexture]",
			0, // no standby
			float.PositiveInfinity, // no eviction
			true,
			false,
			0.75f
		);

		public class Gate_RenderTexture : Pool<RenderTexture>.Gate
		{
			override public RenderTexture Create( object args = null )
			{
				var texture_size = ((Boxed<int>)args).Value;

				return RuntimeAssets.MarkGC( new RenderTexture( texture_size, texture_size, 0 ), true );
			}

			/// <summary>
			/// A pooled texture of the wrong size is refused by returning null, unless force is
			/// set; then it is destroyed and recreated at the requested size.
			/// </summary>
			override public RenderTexture Show( RenderTexture tex, object args=null, bool force=false )
			{
				var texture_size = ((Boxed<int>)args).Value;

				if(tex.width != texture_size)
				{
					if(!force)
						return null;

					Destroy( tex );
					tex = Create( args );
				}
				return tex;
			}

			override public void Destroy( RenderTexture tex )
			{
				if(tex == null) return;

				tex.Dispose();
			}
		}

	//---------------------

		public Texture2D texture_front_2d;
		public Texture2D texture_back_2d;

		public static Pool<Texture2D> Pool_Texture2D = new Pool<Texture2D>(
			new Gate_Texture2D(),
			"CanvasPainter.TextureTile[Texture2D]",
			0, // no standby
			float.PositiveInfinity, // no eviction
			true,
			false,
			0.75f
		);

		public class Gate_Texture2D : Pool<Texture2D>.Gate
		{
			override public Texture2D Create( object args = null )
			{
				var texture_size = ((Boxed<int>)args).Value;

				return RuntimeAssets.MarkGC( new Texture2D( texture_size, texture_size, TextureFormat.ARGB32, false ), true ); // mipmaps: false
			}

			override public Texture2D Show( Texture2D tex, object args=null, bool force=false )
			{
				var texture_size = ((Boxed<int>)args).Value;

				if(tex.width != texture_size)
				{
					if(!force)
						return null;

					Destroy( tex );
					tex = Create( args );
				}
				return tex;
			}

			override public void Destroy( Texture2D tex )
			{
				if(tex == null) return;

				tex.Dispose();
			}
		}

	//---------------------

		public Pixmap<Color32> pixmap;				

		public static Pool<Pixmap<Color32>> Pool_Pixmap = new Pool<Pixmap<Color32>>(
			new Gate_Pixmap(),
			"CanvasPainter.TextureTile[Pixmap]",
			0, // no standby
			float.PositiveInfinity, // no eviction
			true,
			false,
			0.75f
		);

		public class Gate_Pixmap : Pool<Pixmap<Color32>>.Gate
		{
			override public Pixmap<Color32> Create( object args = null )
			{
				var size = ((Boxed<int>)args).Value;

				return new Pixmap<Color32>( size, size );
			}

			/// <summary>
			/// On a size mismatch with force set, a new pixmap replaces the old one. The old one is
			/// not destroyed.
			/// </summary>
			override public Pixmap<Color32> Show( Pixmap<Color32> pixmap, object args=null, bool force=false )
			{
				var size = ((Boxed<int>)args).Value;

				if(pixmap.width != size)
				{
					if(!force)
						return null;

					pixmap = Create( args );
				}
				return pixmap;
			}
		}

	//---------------------

		public Transform tfm;
		public Mesh mesh;
		public Material material;

		/// <summary>
		/// This static is shared by all tiles and painters. PaintAction and TileAction overwrite it
		/// on every call.
		/// </summary>
		public static Color32 BackgroundColor = Color.gray;	// solid background color
		public static FilterMode filter_mode = FilterMode.Point;

		public static Pool<Transform> Pool_Transform = new Pool<Transform>(
			new Gate_Transform(),
			"CanvasPainter.TextureTile[Transform]",
			0, // no standby
			float.PositiveInfinity, // no eviction
			true,
			false,
			0.75f
		);

		public class Gate_Transform : Pool<Transform>.Gate
		{
			override public Transform Create( object args = null )
			{
				// Tile object composition
				var tile_go = new GameObject();
				var tile_tr = tile_go.transform;
				var tile_mf = tile_go.AddComponent<MeshFilter>();
				tile_mf.sharedMesh = RuntimeAssets.MarkGC( new Mesh(), true );
				var tile_mr = tile_go.AddComponent<MeshRenderer>();
				tile_mr.sharedMaterial = RuntimeAssets.MarkGC( new Material( Shader.Find("Unlit/TintedTextureShader") ), true );

				return tile_tr;
			}

			override public Transform Show( Transform tfm, object args=null, bool force=false )
			{
				var go = tfm.gameObject;
				go.SetActive(true);
				go.hideFlags = HideFlags.None;

				return tfm;
			}

			override public void Destroy( Transform tfm )
			{
				if(tfm == null) return;
				var go = tfm.gameObject;
				var tile_mf = go.GetComponent<MeshFilter>();
				tile_mf.sharedMesh.Dispose(); 

				var tile_mr = go.GetComponent<MeshRenderer>();
				tile_mr.sharedMaterial.Dispose();

				go.Dispose();
			}

			/// <summary>
			/// Hide detaches the object from its parent, deactivates it and hides it, and removes
			/// any LineRenderer, so the pooled object comes back bare.
			/// </summary>
			override public void Hide( Transform tfm )
			{
				if(tfm == null) return;

				tfm.parent = null;

				var go = tfm.gameObject;
				go.SetActive(false);
				go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;

				var line_renderer_cmp = go.GetComponent<LineRenderer>();
				line_renderer_cmp.TryDestroy();
			}
		}

	//---------------------

		public TexturePainter tex_painter;

		public static Pool<TexturePainter> Pool_TexturePainter = new Pool<TexturePainter>(
			new Gate_TexturePainter(),
			"CanvasPainter.TextureTile[TexturePainter]",
			0, // no standby
			float.PositiveInfinity, // no eviction
			true,
			false,
			0.75f
		);

		public class Gate_TexturePainter : Pool<TexturePainter>.Gate
		{
			override public TexturePainter Create( object args = null )
			{
				return TexturePainter.Create(null);
			}

			override public TexturePainter Show( TexturePainter tex_painter, object args=null, bool force=false )
			{
				var go = tex_painter.gameObject;
				go.hideFlags = HideFlags.None;
				return tex_painter;
			}

			override public void Destroy( TexturePainter tex_painter )
			{
				if(tex_painter == null) return;
				tex_painter.Dispose();
			}

			override public void Hide( TexturePainter tex_painter )
			{
				if(tex_painter == null) return;
				tex_painter.transform.parent = null;
				var go = tex_painter.gameObject;
				go.SetActive(false);
				go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
			}
		}

	//---------------------

		public int tx; // tile x coord
		public int ty; // tile y coord

		public TextureTile( int tx, int ty, int size, Transform parent, Material mat )
		{
			Init( tx, ty, size, parent, mat );
		}

		public Texture texture_front {get {
			return texture_front_rt ?? (Texture)texture_front_2d;
		}}

		public Texture texture_back {get {
			return texture_back_rt ?? (Texture)texture_back_2d;
		}}

		public void Init( int tx, int ty, int size, Transform parent, Material mat )
		{
			is_dirty = false;

			this.tx = tx;
			this.ty = ty;
			this.size = size;

			this.tfm = Pool_Transform.Take();
			var go = this.tfm.gameObject;
			var mf = go.GetComponent<MeshFilter>();
			var mr = go.GetComponent<MeshRenderer>();
			mr.enabled = true;
			mesh = mf.sharedMesh;
			material = mr.sharedMaterial;

			go.name = tx+","+ty;

			// build mesh
			mesh.Clear();
			// The quad spans size-1 units at tx*(size-1). Each UV is inset by half a texel, so the
			// outer texel centers sit exactly on the quad edges. Example: size 64 gives an inset
			// of 0.5/64 ≈ 0.0078.
			float r_size = size-1;
			float h_size = 0.5f/size;
			Rect vert_rect = new Rect(tx*r_size,ty*r_size,r_size,r_size);
			Rect uv_rect = new Rect(h_size,h_size,1-2*h_size,1-2*h_size);
			mesh.SetSpriteMesh( null, vert_rect, 0, uv_rect, 0, vert_rect, 0, null, 0 );

			// placement via canvas transform parent
			tfm.ResetToParent(parent);
			mat.CopyMaterial(material);
		}

		public void InitTextures( bool use_render, bool use_back, bool use_pixmap )
		{
			// A single static box is reused for every Take. Its Value must be set before the
			// Takes, because Show compares texture width against it.
			GateArg_Size.Value = size;

			if(use_render)
			{
				texture_front_rt = Pool_RenderTexture.Take(GateArg_Size);
				if(use_back) texture_back_rt = Pool_RenderTexture.Take(GateArg_Size);
			}
			else
			{
				texture_front_2d = Pool_Texture2D.Take(GateArg_Size);
				if(use_back) texture_back_2d = Pool_Texture2D.Take(GateArg_Size);
			}

			// texture_front prefers the render texture and falls back to the Texture2D.
			texture_front.filterMode = filter_mode;
			texture_front.wrapMode = TextureWrapMode.Clamp;

			if(texture_back != null)
			{
				texture_back.filterMode = filter_mode;
				texture_back.wrapMode = TextureWrapMode.Clamp;
			}

			if(use_pixmap)
			{
				pixmap = Pool_Pixmap.Take(GateArg_Size);
				// The pixmap starts transparent but keeps the background RGB.
				pixmap.Fill( BackgroundColor.SetA(0) );
			}

			// setup texture in the material
			material.mainTexture = texture_front;

			// A TexturePainter is attached only when there is no pixmap to paint on the CPU.
			if(!use_pixmap)
			{
				tex_painter = Pool_TexturePainter.Take();
				tex_painter.Init( this );
			}
		}

		public void Blit( Pixmap<Color32> pm, int x, int y )
		{
			if(pixmap == null) return;

			int sz = size-1;
			// This converts canvas coordinates to tile-local coordinates by subtracting the tile
			// origin tx*(size-1).
			pixmap.Blit( pm, x-tx*sz, y-ty*sz );
		}

		static Boxed<int> GateArg_Size = new Boxed<int>();

		// transfer the active render target contents into the managed front texture on the CPU side 
		public void GrabFront()
		{
			// This requires texture_front_2d, and Texture2D.ReadPixels reads from the currently
			// active render target. That target must be set before the call.
			int w = texture_front_2d.width;
			int h = texture_front_2d.height;

			// copy the screen
			texture_front_2d.ReadPixels( new Rect(0,0,w,h), 0, 0, false ); // mipmaps off
			texture_front_2d.Apply(false);
		}

		public void Dispose()
		{
			// Each field takes the value returned by its pool's Release.
			tex_painter = Pool_TexturePainter.Release( tex_painter );

			tfm = Pool_Transform.Release( tfm );
			mesh = null;
			material = null;

			texture_front_rt = Pool_RenderTexture.Release( texture_front_rt );
			texture_back_rt = Pool_RenderTexture.Release( texture_back_rt );

			texture_front_2d = Pool_Texture2D.Release( texture_front_2d );
			texture_back_2d = Pool_Texture2D.Release( texture_back_2d );

			pixmap = Pool_Pixmap.Release( pixmap );
		}
	}
}
