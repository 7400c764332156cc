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

    private void OnChangeLangUI(MageAppUILang lang)
    {
        bool _isRu = lang == MageAppUILang.ru;
        bool _isEn = lang == MageAppUILang.en;
        bool _isCh = lang == MageAppUILang.zh;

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
        if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.LangUI"))
        {
            Messenger.RemoveListener<MageAppUILang>("MageAppUIViewEvent.LangUI", new Callback<MageAppUILang>(this.OnChangeLangUI));
        }
    }
}
