using UnityEngine;

namespace Beldero.Utils
{
	public static class MeshExt
	{
		// bounds of the vertices
		public static Bounds CalculateBounds( this Mesh mesh )
		{
			var verts = mesh.vertices;
			Vector3 min = verts[0], max = verts[0];
			foreach(var v in verts)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			return new Bounds( (min+max)*0.5f, max-min );
		}

		// the local XY rectangle that the whole texture (uv 0..1) maps onto
		public static Rect FullUVRect( this Mesh mesh )
		{
			var verts = mesh.vertices;
			var uv = mesh.uv;
			Vector3 p_min = verts[0], p_max = verts[0], uv_min = uv[0], uv_max = uv[0];
			for( int i = 1; i < verts.Length; i++ )
			{
				p_min = Vector3.Min(p_min, verts[i]);
				p_max = Vector3.Max(p_max, verts[i]);
				uv_min = Vector3.Min(uv_min, uv[i]);
				uv_max = Vector3.Max(uv_max, uv[i]);
			}
			Vector2 scale = ((Vector2)(p_max - p_min)).Div(uv_max - uv_min);
			return new Rect( (Vector2)p_min - ((Vector2)uv_min).Mul(scale), scale );
		}

		// a quad over rect at depth z, textured by uv_rect turned by quarter turns,
		// with the given bounds, optional corner colours and optional corner offsets (scaled)
		public static void SetSpriteMesh( this Mesh mesh, Color[] colors, Rect rect, float z, Rect uv_rect, int uv_turns,
			Rect bounds_rect, float bounds_depth, Vector3[] offsets, float offset_scale )
		{
			Vector2[] corners = { new Vector2(0,0), new Vector2(0,1), new Vector2(1,1), new Vector2(1,0) };
			var verts = new Vector3[4];
			var uv = new Vector2[4];
			for( int i = 0; i < 4; i++ )
			{
				verts[i] = (rect.min + corners[i].Mul(rect.size)).To3D(z);
				if(offsets != null) verts[i] += offsets[i] * offset_scale;
				uv[i] = uv_rect.min + corners[(i + uv_turns) & 3].Mul(uv_rect.size);
			}
			mesh.vertices = verts;
			mesh.uv = uv;
			if(colors != null) mesh.colors = colors;
			mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
			mesh.bounds = new Bounds( bounds_rect.center.To3D(z), new Vector3(bounds_rect.width, bounds_rect.height, bounds_depth) );
		}
	}
}
