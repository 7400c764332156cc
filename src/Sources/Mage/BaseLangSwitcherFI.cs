using FullInspector;

/// <summary>
/// Основа компонентов, зависящих от языка UI: DoInitAwake при создании,
/// OnChangeLangUI при каждой смене языка ("MageAppUIViewEvent.LangUI").
/// </summary>
public abstract class BaseLangSwitcherFI : BaseBehavior
{
    protected override void Awake()
    {
        base.Awake();
        DoInitAwake();
        Messenger.AddListener<MageAppUILang>("MageAppUIViewEvent.LangUI", OnChangeLangUI);
    }

    protected virtual void OnDestroy()
    {
        if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.LangUI"))
        {
            Messenger.RemoveListener<MageAppUILang>("MageAppUIViewEvent.LangUI", OnChangeLangUI);
        }
    }

    protected abstract void DoInitAwake();

    protected abstract void OnChangeLangUI(MageAppUILang newLang);
}
