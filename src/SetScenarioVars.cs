/*
 * Keeps the scenario variable [voiceDel] in step with the UI language: 4 for pt, 2.7 otherwise.
 */
using UnityEngine;
using System;
using Template.GameLib;
using Prime31;

public class SetScenarioVars : MonoBehaviour
{
	MageAppUILang							_currentLang;

	const string _scnrDelTime = "[voiceDel]";

	void SetValue(string nameVar, float varValue)
	{
		// Only variables already present in ScenarioPlayer.global_vars are updated; others stay
		// unset.
		if(!ScenarioPlayer.global_vars.ContainsKey(nameVar))
			return;

		ScenarioPlayer.global_vars[nameVar] = System.Convert.ToString(varValue);
	}

	void LangChangerVar(MageAppUILang lang)
	{
		_currentLang = lang;

		if(_currentLang == MageAppUILang.pt)
		{
			SetValue(_scnrDelTime, 4);
		}
		else
		{
			SetValue(_scnrDelTime, 2.7f);
		}
	}

	void Awake()
	{
		Messenger.AddListener<MageAppUILang>("MageAppUIViewEvent.LangUI", LangChangerVar);

		_currentLang = GlobalSingletonBehaviour<AppState>.instance.currentLang;

		// The current language is first applied after 3 seconds, while later changes arrive
		// through the LangUI event.
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(3, () =>
		{
			LangChangerVar(_currentLang);
		}));
	}

	void OnDestroy()
	{
		if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.LangUI"))
		{
			Messenger.RemoveListener<MageAppUILang>("MageAppUIViewEvent.LangUI", LangChangerVar);
		}
	}
}
