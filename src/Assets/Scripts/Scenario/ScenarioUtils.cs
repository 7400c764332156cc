using Beldero.Utils;
using UnityEngine;

/// <summary>
/// Звуки и анимации сценариев.
/// </summary>
public static class ScenarioUtils
{
    /// <summary>
    /// Проигрывает звук на объекте "Audio:имя" под главной камерой (persistent - отдельно, переживает загрузку сцены);
    /// объект удаляется, когда звук доигран.
    /// </summary>
    public static void PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f, bool loop = false, bool persistent = false)
    {
        if (clip == null)
        {
            return;
        }
        GameObject audioObject = new GameObject("Audio:" + clip.name);
        if (persistent)
        {
            Object.DontDestroyOnLoad(audioObject);
        }
        else if (Camera.main != null)
        {
            audioObject.transform.parent = Camera.main.transform;
        }
        AudioSource source = audioObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.loop = loop;
        source.Play();
        if (!loop)
        {
            Object.Destroy(audioObject, clip.length / pitch);
        }
    }

    public static AnimBasic PlayWithSound(GameObject obj, string name, float speed, bool rewind, WrapMode wrapMode,
        float volume, bool sampleNow, AudioClip sound)
    {
        return Anim.PlayWithSound(obj, name, speed, rewind, wrapMode, volume, sound, sampleNow);
    }
}
