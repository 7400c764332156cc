using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Главный голос (AudioSource объекта "MainVoice"): включение/выключение и проигрывание после перезагрузки сцены.
/// </summary>
public class MainVoiceController : MonoSingleton<MainVoiceController>
{
    public void IsEnable(bool enable)
    {
        AudioSource voice = MainVoice();
        if (!enable)
        {
            voice.Stop();
        }
        voice.enabled = enable;
    }

    /// <summary>
    /// Голос прозвучит снова после следующей загрузки сцены (если голос не выключен: PlayerPrefs "IsVoice").
    /// </summary>
    public void PlayAfterSceneReload()
    {
        SceneManager.sceneLoaded += OnSceneReloaded;
    }

    private static void OnSceneReloaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= OnSceneReloaded;
        AudioSource voice = MainVoice();
        if (voice != null && PlayerPrefs.GetInt("IsVoice", 1) == 1)
        {
            voice.enabled = true;
            voice.Play();
        }
    }

    private static AudioSource MainVoice()
    {
        GameObject voiceObject = GameObject.Find("MainVoice");
        return voiceObject != null ? voiceObject.GetComponent<AudioSource>() : null;
    }
}
