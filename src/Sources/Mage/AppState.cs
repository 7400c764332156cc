using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Состояние приложения: язык UI, открытые UIView, блокировка виджетов, соотношение сторон экрана.
/// </summary>
public class AppState : GlobalSingletonBehaviour<AppState>
{
    /// <summary>
    /// Смена языка приложения.
    /// </summary>
    public event Action<LanguageChangedEventArgs> AppLanguageChanged;

    /// <summary>
    /// Открытые UIView.
    /// </summary>
    public MageAppUIViewMode uiViewMode = MageAppUIViewMode.None;

    /// <summary>
    /// Виджеты не обрабатывают нажатия.
    /// </summary>
    public bool lockWidgets;

    /// <summary>
    /// Parental Gate для действий взрослых.
    /// </summary>
    public readonly ParentalGateService parentalGateSvc = new ParentalGateService();

    private MageAppUILang _currentLang;

    /// <summary>
    /// Открыт хотя бы один UIView.
    /// </summary>
    public bool isShowUIView
    {
        get { return uiViewMode != MageAppUIViewMode.None; }
    }

    public MageAppUILang defaultLang
    {
        get { return AppSettings.instance.ui.defaultLang; }
    }

    /// <summary>
    /// Текущий язык. Установка меняет язык приложения:
    /// событие AppLanguageChanged и сообщение "MageAppUIViewEvent.LangUI".
    /// </summary>
    public MageAppUILang currentLang
    {
        get { return _currentLang; }
        set
        {
            if (value == _currentLang)
            {
                return;
            }
            _currentLang = value;
            if (AppLanguageChanged != null)
            {
                AppLanguageChanged(new LanguageChangedEventArgs(value));
            }
            Messenger.Broadcast("MageAppUIViewEvent.LangUI", value);
        }
    }

    /// <summary>
    /// Соотношение сторон основной камеры.
    /// </summary>
    public MageAppAspectRatio aspect
    {
        get { return MgCommonUtils.GetAspectRatio(Camera.main); }
    }

    protected override void DoAwake()
    {
        _currentLang = defaultLang;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// UIView уходят вместе со сценой (они в UIContainer ее камеры).
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        uiViewMode = MageAppUIViewMode.None;
    }
}
