using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
/// <summary>
/// Загруженный баннер приложения: делает его копию для показа (одну за раз) и освобождает ее.
/// </summary>
public class PromoBannerOriginal : MonoBehaviour
{
	#region API
	public GameObject bannerPrefab;

	/// <summary>
	/// Размер баннера при масштабе 1.
	/// </summary>
	public Vector3 baseSize { get { return _baseSize; } }

	/// <summary>
	/// Смещение центра баннера от его позиции при масштабе 1.
	/// </summary>
	public Vector3 centerShift { get { return _centerShift; } }

	/// <summary>
	/// Новая копия баннера, связанная с оригиналом, с анимацией по настройкам баннера.
	/// </summary>
	public PromoBannerCopy GetCopy()
	{
		ReleaseCopy();
		GameObject copyObject = Instantiate(bannerPrefab);
		copyObject.transform.localScale = Vector3.one;
		Bounds bounds = CrossUtils.GetRendBounds(copyObject);
		_baseSize = bounds.size;
		_centerShift = bounds.center - copyObject.transform.position;

		AppSettings.PromoSettings.PromoPrefabAnimationSettings animSettings = AppSettings.instance.promo.bannerSettings.animation;
		copyObject.AddComponent<PromoAnimationBehaviour>().ConfigureAsync(animSettings.autoIntro, animSettings.autoBackground,
			animSettings.minDelay, animSettings.maxDelay, animSettings.startWithIntro);
		_copy = copyObject.AddComponent<PromoBannerCopy>();
		_copy.ConnectToOriginal(this);
		return _copy;
	}

	/// <summary>
	/// Копия больше не показывается: удаляется, если еще есть.
	/// </summary>
	public void ReleaseCopy()
	{
		if (_copy != null)
		{
			Destroy(_copy.gameObject);
		}
		_copy = null;
	}
	#endregion

	#region Internals
	private PromoBannerCopy _copy;
	private Vector3 _baseSize;
	private Vector3 _centerShift;
	#endregion
}
}
