using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
/// <summary>
/// Иконка приложения: нажатие открывает баннер приложения (копию оригинала) в UIContainer главной камеры,
/// закрытие UIView баннера освобождает копию.
/// </summary>
public class OpenUIViewPromo : OpenUIView
{
	/// <summary>
	/// Нажатия на иконки не обрабатываются (например, пока галерея сама решает, открыть ли баннер).
	/// </summary>
	public static bool lockPromoTouches = false;

	public PromoBannerOriginal bannerOriginal;

	protected override void DoAwake()
	{
		Messenger.AddListener<MageAppUIViewMode>("MageAppUIViewEvent.CloseUIView", OnCloseUIView);
	}

	protected override bool DoBreakTouch()
	{
		return lockPromoTouches || base.DoBreakTouch();
	}

	protected override void DoTouch()
	{
		Transform container = null;
		if (AppSettings.instance.promo.bannerSettings.useDefaultUIContainer)
		{
			container = Camera.main.gameObject.FindChild("UIContainer").transform;
		}
		_bannerCopy = bannerOriginal.GetCopy();
		_bannerCopy.Activate(container, bannerOriginal.baseSize, bannerOriginal.centerShift);
		GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= modeUIView;
	}

	protected override void DoDestroy()
	{
		if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.CloseUIView"))
		{
			Messenger.RemoveListener<MageAppUIViewMode>("MageAppUIViewEvent.CloseUIView", OnCloseUIView);
		}
	}

	private void OnCloseUIView(MageAppUIViewMode mode)
	{
		if ((mode & modeUIView) == 0 || _bannerCopy == null)
		{
			return;
		}
		_bannerCopy.ReleaseCopy();
		_bannerCopy = null;
	}

	private PromoBannerCopy _bannerCopy;
}
}
