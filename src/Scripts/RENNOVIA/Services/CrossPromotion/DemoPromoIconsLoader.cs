/*
 * Places the cross-promotion icon copies for the current language into scene containers, sized
 * from matching renderers. This runs at Start and again after each app language change, which
 * first clears the active icons.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
public class DemoPromoIconsLoader : MonoBehaviour
{
	public Transform[] containers;
	public Renderer[] sizes;

	private void GetIcons()
	{
		List<PromoIconCopy> copies = CrossManager.instance.GetIconCopiesForCurrentLanguage();
		for (int i = 0; i < copies.Count; i++)
		{
			// The index i must line up across copies, sizes and containers, so more copies than
			// slots throws.
			Bounds sizehelper = CrossUtils.GetRendBounds(sizes[i]);
			copies[i].SetParent(containers[i], new Vector3(0.0f, 0.0f, -25.0f), Vector3.one);
			copies[i].SetSize(sizehelper.size);
		}
	}

	void OnAppLanguageChanged(LanguageChangedEventArgs args)
	{
		CrossManager.instance.RemoveAllActiveIcons();
		CrossManager.instance.ChangedLanguage();
		GetIcons();
	}

	#region Monos
	void Awake()
	{
		AppState.instance.AppLanguageChanged += OnAppLanguageChanged;
	}

	void Start()
	{
		GetIcons();
	}

	void OnDestroy()
	{
		AppState.instance.AppLanguageChanged -= OnAppLanguageChanged;
	}
	#endregion
}
}
