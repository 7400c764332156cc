using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace RENNOVIA.Services.CrossPromotion
{
/// <summary>
/// Аналитика частоты смены языка (AppSettings.promo.enableLangChangeAnalytics): число смен языка
/// приложения за все запуски хранится в PlayerPrefs и отправляется событием при каждой смене.
/// </summary>
public static class UA_LangSwitchesCounter
{
	public const string countKey = "UA_LangSwitchesCount";

	/// <summary>
	/// Начинает подсчет смен языка; resetCount - начать счет заново.
	/// </summary>
	public static void Run(bool resetCount)
	{
		if (!AppSettings.instance.promo.enableLangChangeAnalytics)
		{
			return;
		}
		if (resetCount)
		{
			PlayerPrefs.DeleteKey(countKey);
		}
		AppState appState = GlobalSingletonBehaviour<AppState>.instance;
		if (_appState == appState)
		{
			return;
		}
		_appState = appState;
		_appState.AppLanguageChanged += OnAppLanguageChanged;
	}

	private static void OnAppLanguageChanged(LanguageChangedEventArgs args)
	{
		int count = PlayerPrefs.GetInt(countKey, 0) + 1;
		PlayerPrefs.SetInt(countKey, count);
		Analytics.CustomEvent("LangSwitches", new Dictionary<string, object>
		{
			{ "lang", args.lang.ToString() },
			{ "count", count }
		});
	}

	private static AppState _appState;
}
}
