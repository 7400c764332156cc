/*
 * Starts the Fading darkening, then loads the scene with the given build index from a coroutine
 * delayed by fadeTime.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Загрузка сцены после затемнения экрана (Fading).
/// </summary>
public class SceneFader : MonoBehaviour
{
    public float fadeTime = 0.75f;

    public void LoadScene(int index)
    {
        // Without a Fading instance, the scene still loads, just unfaded.
        if (Fading.instance)
        {
            Fading.instance.BeginFade(1);
        }
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadeTime, () => SceneManager.LoadScene(index)));
    }
}
