using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
/// <summary>
/// Перекрестное продвижение: промо приложений для текущего языка (иконки и баннеры из сохраненного
/// или поставляемого CrossPromoState) и копии их иконок для сцены.
/// </summary>
public class CrossManager : GlobalSingletonBehaviour<CrossManager>
{
	#region API
	/// <summary>
	/// Сколько промо загружать для языка (MageAppUILang.none - для языков без своего числа).
	/// </summary>
	public void SetNumberOfPromosForLanguage(MageAppUILang lang, int number)
	{
		_numberOfPromos[lang] = number;
	}

	/// <summary>
	/// Загружает промо текущего языка: его список тегов, только легитимные приложения, не больше заданного числа.
	/// </summary>
	public void LoadPromoForCurrentLanguage()
	{
		UnloadPromo();
		MageAppUILang lang = GlobalSingletonBehaviour<AppState>.instance.currentLang;
		int number = _numberOfPromos.ContainsKey(lang) ? _numberOfPromos[lang] : _numberOfPromos.SafeGet(MageAppUILang.none, 0);
		List<AppBundleInfo> bundles = CrossPromoState.CreateInstanceFromSavedData().GetTagsListForLanguage(lang);
		foreach (AppBundleInfo bundleInfo in bundles.Where(item => item.IsLegit(lang)).Take(number))
		{
			GameObject icon = Resources.Load<GameObject>(CrossPromoState.nestedFolder + "/" + bundleInfo.GetIconAssetBundleName(lang));
			GameObject banner = Resources.Load<GameObject>(CrossPromoState.nestedFolder + "/" + bundleInfo.GetBannerAssetBundleName(lang));
			PromoBannerOriginal original = new GameObject(banner.name).AddComponent<PromoBannerOriginal>();
			original.transform.parent = transform;
			original.bannerPrefab = banner;
			_iconPrefabs.Add(icon);
			_bannerOriginals.Add(original);
		}
	}

	/// <summary>
	/// Новые копии иконок загруженных промо; нажатие на иконку открывает баннер ее приложения.
	/// </summary>
	public List<PromoIconCopy> GetIconCopiesForCurrentLanguage()
	{
		List<PromoIconCopy> result = new List<PromoIconCopy>();
		for (int i = 0; i < _iconPrefabs.Count; i++)
		{
			GameObject copyObject = Instantiate(_iconPrefabs[i]);
			copyObject.transform.localScale = Vector3.one;
			PromoIconCopy copy = copyObject.AddComponent<PromoIconCopy>();
			OpenUIViewPromo openBanner = copyObject.AddComponent<OpenUIViewPromo>();
			openBanner.bannerOriginal = _bannerOriginals[i];
			openBanner.modeUIView = AppSettings.instance.promo.bannerSettings.uiViewMode;
			_activeIcons.Add(copy);
			result.Add(copy);
		}
		return result;
	}

	/// <summary>
	/// Удаляет все выданные копии иконок.
	/// </summary>
	public void RemoveAllActiveIcons()
	{
		foreach (PromoIconCopy icon in _activeIcons)
		{
			if (icon != null)
			{
				Destroy(icon.gameObject);
			}
		}
		_activeIcons.Clear();
	}

	/// <summary>
	/// Язык приложения сменился: промо загружаются для нового языка.
	/// </summary>
	public void ChangedLanguage()
	{
		LoadPromoForCurrentLanguage();
	}
	#endregion

	#region Internals
	private void UnloadPromo()
	{
		foreach (PromoBannerOriginal original in _bannerOriginals)
		{
			Destroy(original.gameObject);
		}
		_bannerOriginals.Clear();
		_iconPrefabs.Clear();
	}

	private readonly Dictionary<MageAppUILang, int> _numberOfPromos = new Dictionary<MageAppUILang, int>();
	private readonly List<GameObject> _iconPrefabs = new List<GameObject>();
	private readonly List<PromoBannerOriginal> _bannerOriginals = new List<PromoBannerOriginal>();
	private readonly List<PromoIconCopy> _activeIcons = new List<PromoIconCopy>();
	#endregion
}
}
