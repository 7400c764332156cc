using UnityEngine;

/// <summary>
/// Звуки UI.
/// </summary>
public static class MgAudioHelper
{
    /// <summary>
    /// Звук клика (clip или AppSettings.ui.uriClick из Resources).
    /// </summary>
    public static void Click(float volume = 1f, AudioClip clip = null)
    {
        if (clip == null)
        {
            clip = Resources.Load(AppSettings.instance.ui.uriClick) as AudioClip;
        }
        ScenarioUtils.PlaySound(clip, volume);
    }
}
