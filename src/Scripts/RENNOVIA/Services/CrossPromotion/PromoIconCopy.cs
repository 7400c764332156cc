using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
/// <summary>
/// Копия иконки приложения в сцене.
/// </summary>
public class PromoIconCopy : MonoBehaviour
{
	#region API
	public void SetParent(Transform parent, Vector3 localPosition, Vector3 localScale)
	{
		transform.parent = parent;
		transform.localPosition = localPosition;
		transform.localScale = localScale;
	}

	/// <summary>
	/// Вписывает иконку в размер size (в мировых единицах).
	/// </summary>
	public void SetSize(Vector3 size)
	{
		CrossUtils.SetSize(transform, _baseSize, size);
	}
	#endregion

	#region Mono
	void Awake()
	{
		_baseSize = CrossUtils.GetRendBounds(gameObject).size;
	}
	#endregion

	#region Internals
	private Vector3 _baseSize;
	#endregion
}
}
