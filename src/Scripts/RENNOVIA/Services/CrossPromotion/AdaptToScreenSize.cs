/*
 * Stretches the object so its renderers' combined bounds fill the main orthographic camera's view:
 * orthographicSize 5 and aspect 1.6 give a 16 by 10 target.
 */
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
/// <summary>
/// Растягивает объект (фон баннера) на весь экран главной камеры.
/// </summary>
public class AdaptToScreenSize : MonoBehaviour
{
	public void Refresh()
	{
		Camera workCamera = Camera.main;
		float screenHeight = 2 * workCamera.orthographicSize;
		float screenWidth = screenHeight * workCamera.aspect;
		Bounds bounds = CrossUtils.GetRendBounds(gameObject);
		Vector3 scale = transform.localScale;
		// Each axis is scaled by target over current size; z keeps its scale.
		transform.localScale = new Vector3(scale.x * screenWidth / bounds.size.x, scale.y * screenHeight / bounds.size.y, scale.z);
	}
}
}
