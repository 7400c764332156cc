/*
 * Holds the remote-settings key names for two delays, the default animation switches and delay
 * range, the two animation clip names and the default prefab, icon and banner bundle names used by
 * cross-promotion.
 */
namespace RENNOVIA.Services.CrossPromotion
{
/// <summary>
/// Ключи RemoteSettings и значения по умолчанию перекрестного продвижения.
/// </summary>
public static class CrossConstants
{
	public const string loadNewLangDelayRSKey = "cp_loadNewLangDelay";
	public const string unloadUnusedPromoDelayRSKey = "cp_unloadUnusedPromoDelay";

	public const bool defaultAnimAutoIntro = true;
	public const bool defaultAnimAutoBackground = true;
	public const float defaultAnimMinDelay = 3f;
	public const float defaultAnimMaxDelay = 6f;

	public const string animIntroClipName = "intro";
	public const string animBackgroundClipName = "background";

	public const string defaultPrefabBundleName = "prefab";
	public const string defaultIcoBundleName = "ico";
	public const string defaultBannerBundleName = "banner";
}
}
