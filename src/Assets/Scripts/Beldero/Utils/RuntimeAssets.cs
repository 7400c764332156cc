using UnityEngine;

namespace Beldero.Utils
{
	// Assets created at run time (materials, meshes, textures).
	public static class RuntimeAssets
	{
		// gc = true: the asset may be unloaded by Resources.UnloadUnusedAssets once nothing uses it;
		// gc = false: it is kept until destroyed explicitly.
		public static T MarkGC<T>( this T asset, bool gc ) where T : Object
		{
			if(gc)
				asset.hideFlags &= ~HideFlags.DontUnloadUnusedAsset;
			else
				asset.hideFlags |= HideFlags.DontUnloadUnusedAsset;
			return asset;
		}
	}
}
