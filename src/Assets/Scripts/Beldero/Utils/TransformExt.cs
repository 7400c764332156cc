using UnityEngine;

namespace Beldero.Utils
{
	public static class TransformExt
	{
		// attach to the parent with an identity local transform
		public static void ResetToParent( this Transform tfm, Transform parent )
		{
			tfm.parent = parent;
			tfm.localPosition = Vector3.zero;
			tfm.localRotation = Quaternion.identity;
			tfm.localScale = Vector3.one;
		}

		// a point given in the local space of 'space' into the local space of tfm
		public static Vector3 InverseTransformPoint( this Transform tfm, Vector3 p, Transform space )
			=> tfm.InverseTransformPoint( space.TransformPoint(p) );
	}
}
