/*
 * Drives the Fading singleton through three fades: in at start, out on BeginFade, and in again
 * after a scene load, reading the alpha it leaves in GUI.color. A second fader added later must
 * not replace the first. A fader disabled across a load must not start the post-load fade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FadingTests
{
    // The fader draws its texture over the screen with its alpha in GUI.color.
    [Fact]
    public void FadesInAtStartOutOnBeginFadeAndInAgainAfterASceneLoad()
    {
        Engine.Reset();
        var fading = new GameObject("fader").AddComponent<Fading>();
        Object.DontDestroyOnLoad(fading.gameObject);
        var second = new GameObject("second").AddComponent<Fading>();
        Assert.Same(fading, Fading.instance);
        // The duplicate is removed by hand, so only the first fader draws.
        Object.DestroyImmediate(second.gameObject);
        Assert.Same(Texture2D.whiteTexture, fading.fadeOutTexture);

        Engine.Frame(0.5f);
        // Half a second into the start fade the alpha is 0.75, so it falls from 1 at 0.5 per
        // second.
        Assert.Equal(0.75f, GUI.color.a, 4);
        Assert.Equal(-1000, GUI.depth);
        Engine.RunFor(2f);
        Assert.Equal(0f, GUI.color.a);

        // The fade runs at 0.5 per second: one second after BeginFade(1) the alpha is 0.5.
        Assert.Equal(0.5f, fading.BeginFade(1));
        Engine.Frame(1f);
        Assert.Equal(0.5f, GUI.color.a, 4);
        Engine.RunFor(2f);
        Assert.Equal(1f, GUI.color.a);

        SceneManager.LoadScene(1);
        Engine.Frame(0.5f); // the scene loads at the end of this frame
        Assert.Equal(1f, GUI.color.a);
        Engine.Frame(0.5f);
        // After the load the fade restarts from fully opaque, just like at start.
        Assert.Equal(0.75f, GUI.color.a, 4);
    }

    // A disabled fader no longer listens for scene loads.
    [Fact]
    public void DisabledFadingIgnoresSceneLoads()
    {
        Engine.Reset();
        var fading = new GameObject("fader").AddComponent<Fading>();
        Object.DontDestroyOnLoad(fading.gameObject);
        fading.BeginFade(1);
        // Disabled before the load, so the load goes unseen. After re-enabling, the screen stays
        // opaque.
        fading.enabled = false;
        SceneManager.LoadScene(1);
        Engine.Frame();
        fading.enabled = true;
        Engine.Frame(1f);
        Assert.Equal(1f, GUI.color.a);
    }
}
