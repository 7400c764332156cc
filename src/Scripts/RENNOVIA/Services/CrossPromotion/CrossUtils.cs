using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
/// <summary>
/// Границы и размеры объектов промо.
/// </summary>
public static class CrossUtils
{
	/// <summary>
	/// Общие границы всех рендереров объекта и его детей.
	/// </summary>
	public static Bounds GetRendBounds(GameObject obj)
	{
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
		Bounds result = renderers[0].bounds;
		for (int i = 1; i < renderers.Length; i++)
		{
			result.Encapsulate(renderers[i].bounds);
		}
		return result;
	}

	public static Bounds GetRendBounds(Renderer rend)
	{
		return rend.bounds;
	}

	/// <summary>
	/// Масштабирует объект размера baseSize (при масштабе 1) так, чтобы он вписался в size (x, y) с сохранением пропорций.
	/// </summary>
	public static void SetSize(Transform target, Vector3 baseSize, Vector3 size)
	{
		float factor = Mathf.Min(size.x / baseSize.x, size.y / baseSize.y);
		Vector3 parentScale = target.parent != null ? target.parent.lossyScale : Vector3.one;
		target.localScale = new Vector3(factor / parentScale.x, factor / parentScale.y, factor / parentScale.z);
	}
}
}
