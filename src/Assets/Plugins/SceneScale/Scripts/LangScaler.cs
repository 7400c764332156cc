/*
 * Scales this object per UI language from a lookup table on awake and on each language change,
 * using a default scale for languages the table lacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DataLangScaleHolder
{
	public Dictionary<MageAppUILang, Vector3> scaler;
}

[Serializable]
public class LangScaler : BaseLangSwitcherFI
{
	public DataLangScaleHolder data;
	private Vector3 _defScale;

	protected override void DoInitAwake()
	{
		if (data.scaler.ContainsKey(MageAppUILang.none))
		{
			_defScale = data.scaler[MageAppUILang.none];	
		}
		else
		{
			// Without a none entry, the default language key is required, or this indexer throws.
			_defScale = data.scaler[GlobalSingletonBehaviour<AppState>.instance.defaultLang];
		}
		transform.localScale = data.scaler.SafeGet(GlobalSingletonBehaviour<AppState>.instance.currentLang , _defScale);
	}

	protected override void OnChangeLangUI(MageAppUILang newLang)
	{
		transform.localScale = data.scaler.SafeGet(newLang , _defScale);
	}
}
