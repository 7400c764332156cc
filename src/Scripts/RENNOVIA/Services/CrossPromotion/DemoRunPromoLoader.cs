/*
 * At Start, sets one promo for MageAppUILang.none, then loads the promo for the current language.
 */
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
public class DemoRunPromoLoader : MonoBehaviour
{
	#region Mono
	void Start()
	{
		CrossManager.instance.SetNumberOfPromosForLanguage(MageAppUILang.none, 1);
		CrossManager.instance.LoadPromoForCurrentLanguage();
	}
	#endregion
}
}
