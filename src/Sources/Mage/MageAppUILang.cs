/// <summary>
/// Языки UI (none - язык не задан).
/// </summary>
public enum MageAppUILang
{
    none,
    en,
    ru,
    de,
    fr,
    es,
    it,
    pt,
    nl,
    sv,
    da,
    nb,
    fi,
    pl,
    tr,
    ar,
    zh,
    ja,
    ko
}
