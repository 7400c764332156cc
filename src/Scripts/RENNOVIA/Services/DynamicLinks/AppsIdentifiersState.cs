namespace RENNOVIA.Services.DynamicLinks
{
/// <summary>
/// Состояние идентификаторов приложений (AppLinks) на устройстве.
/// </summary>
public class AppsIdentifiersState
{
}
}
