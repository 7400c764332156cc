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

        Messenger.AddListener<CyreDorUILang>("CyreDorUIViewEvent.LangUI", new Callback<CyreDorUILang>(this.OnChangeLangUI));
    }

    private void OnChangeLangUI(CyreDorUILang lang)
    {
        bool _isRu = lang == CyreDorUILang.ru;
        bool _isEn = lang == CyreDorUILang.en;
        bool _isCh = lang == CyreDorUILang.zh;

        ruGO.SetActive(false);
        enGO.SetActive(false);
        chGO.SetActive(false);
        if (_isRu)
        {
            ruGO.SetActive(true);
        }
        if (_isEn)
        {
            enGO.SetActive(true);
        }
        if (_isCh)
        {
            chGO.SetActive(true);
        }
    }

    private void OnDestroy()
    {
        if (Messenger.eventTable.ContainsKey("CyreDorUIViewEvent.LangUI"))
        {
            Messenger.RemoveListener<CyreDorUILang>("CyreDorUIViewEvent.LangUI", new Callback<CyreDorUILang>(this.OnChangeLangUI));
        }
    }
}
