/*
 * Shows whichever of three language-specific objects matches the UI language. Awake applies the
 * current language, then listens for "MageAppUIViewEvent.LangUI" to follow later changes;
 * OnDestroy removes the listener only while that event key is still registered.
 */
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;

public class Select_Lang_GObj : MonoBehaviour
{
    public GameObject ruGO;
    public GameObject enGO;
    public GameObject chGO;

    private void Awake()
    {
        this.OnChangeLangUI(GlobalSingletonBehaviour<AppState>.instance.currentLang);

        Messenger.AddListener<MageAppUILang>("MageAppUIViewEvent.LangUI", new Callback<MageAppUILang>(this.OnChangeLangUI));
    }

    /// <summary>
    /// All three are hidden first, so any language other than ru, en or zh leaves none of them
    /// visible.
    /// </summary>
    private void OnChangeLangUI(MageAppUILang lang)
    {
        ruGO.SetActive(false);
        enGO.SetActive(false);
        chGO.SetActive(false);
        if (lang == MageAppUILang.ru)
        {
            ruGO.SetActive(true);
        }
        if (lang == MageAppUILang.en)
        {
            enGO.SetActive(true);
        }
        if (lang == MageAppUILang.zh)
        {
            chGO.SetActive(true);
        }
    }

    private void OnDestroy()
    {
        if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.LangUI"))
        {
            Messenger.RemoveListener<MageAppUILang>("MageAppUIViewEvent.LangUI", new Callback<MageAppUILang>(this.OnChangeLangUI));
        }
    }
}
