/// <summary>
/// Настройки кнопки-виджета.
/// </summary>
[System.Serializable]
public class WidgetSettings
{
    /// <summary>
    /// Кнопка обрабатывает нажатия.
    /// </summary>
    public bool canExecute = true;

    /// <summary>
    /// Действие кнопки только после прохождения Parental Gate.
    /// </summary>
    public bool parentalGate = false;
}
