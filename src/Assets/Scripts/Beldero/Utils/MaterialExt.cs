using UnityEngine;

namespace Beldero.Utils
{
	public static class MaterialExt
	{
		// copy shader, properties, keywords and render queue into dst; a new material when dst is null
		public static Material CopyMaterial( this Material src, Material dst = null )
		{
			if(dst == null) return new Material(src);
			dst.shader = src.shader;
			dst.CopyPropertiesFromMaterial(src);
			dst.renderQueue = src.renderQueue;
			return dst;
		}
	}
}
