using UnityEngine;

namespace Beldero.Utils
{
	public static class ObjectUtils
	{
		// destroy the object (a transform takes its game object along); returns null for "x = x.Dispose()"
		public static T Dispose<T>( this T obj ) where T : Object
		{
			if(obj == null) return null;
			var tfm = obj as Transform;
			Object.Destroy( tfm != null ? (Object)tfm.gameObject : obj );
			return null;
		}

		// destroy the object if there is one
		public static void TryDestroy( this Object obj )
		{
			if(obj != null) Object.Destroy(obj);
		}

		public static Mesh GetMesh( this GameObject go )
		{
			var mf = go.GetComponent<MeshFilter>();
			return mf != null ? mf.sharedMesh : null;
		}

		// dst gets the same mesh and materials as src
		public static void CloneMeshAndRenderer( this GameObject src, GameObject dst )
		{
			dst.AddComponent<MeshFilter>().sharedMesh = src.GetMesh();
			var src_mr = src.GetComponent<Renderer>();
			var dst_mr = dst.AddComponent<MeshRenderer>();
			dst_mr.sharedMaterial = src_mr.sharedMaterial;
			dst_mr.enabled = src_mr.enabled;
		}

		public static T EnsureComponent<T>( this Component cmp ) where T : Component
		{
			var result = cmp.GetComponent<T>();
			return result != null ? result : cmp.gameObject.AddComponent<T>();
		}

		// call action on tfm and all its descendants (depth first), inactive ones only when include_inactive
		public static void WalkHierarchy( Transform tfm, System.Action<Transform> action, bool include_inactive )
		{
			if(!include_inactive && !tfm.gameObject.activeInHierarchy) return;
			action(tfm);
			for( int i = 0; i < tfm.childCount; i++ )
			{
				WalkHierarchy( tfm.GetChild(i), action, include_inactive );
			}
		}
	}
}
