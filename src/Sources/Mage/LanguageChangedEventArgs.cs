using System;

/// <summary>
/// Данные события смены языка: новый язык.
/// </summary>
public class LanguageChangedEventArgs : EventArgs
{
    public readonly MageAppUILang lang;

    public LanguageChangedEventArgs(MageAppUILang lang)
    {
        this.lang = lang;
    }
}
