namespace ScenarioStages
{
    /// <summary>
    /// Конец сценария: ScenarioPlayer рассылает EventName, когда его сценарий доигран.
    /// </summary>
    public static class Stage_End
    {
        public const string EventName = "ScenarioStages.Stage_End";
    }
}
