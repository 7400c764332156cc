/*
 * Checks two PlayerPrefs-driven components as they are created: delete_Keys removes the CountPers
 * key and leaves the others, and Choose_Rate_Bkg shows its backgrounds according to whether
 * ZeroRateAppMenu is set.
 */
using UnityEngine;
using Xunit;

public class PrefsScriptTests
{
    [Fact]
    public void DeleteKeysRemovesCountPers()
    {
        Engine.Reset();
        PlayerPrefs.SetInt("CountPers", 4);
        PlayerPrefs.SetInt("ZeroRateAppMenu", 1);
        new GameObject("keys").AddComponent<delete_Keys>();
        Assert.False(PlayerPrefs.HasKey("CountPers"));
        Assert.True(PlayerPrefs.HasKey("ZeroRateAppMenu"));
    }

    static Choose_Rate_Bkg Backgrounds()
    {
        var go = new GameObject("rate");
        // The object stays inactive while its fields are filled, so the component's enable-time
        // code runs only at SetActive(true), with the fields in place.
        go.SetActive(false);
        var c = go.AddComponent<Choose_Rate_Bkg>();
        c.v0 = new GameObject("v0");
        c.v1 = new GameObject("v1");
        c.green = new GameObject("green");
        c.purple = new GameObject("purple");
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void ChooseRateBkgShowsTheBackgroundsChosen()
    {
        Engine.Reset();
        var mine = Backgrounds();
        Assert.False(mine.v0.activeSelf);
        Assert.True(mine.v1.activeSelf);
        // Without ZeroRateAppMenu, v1 shows with exactly one of green and purple.
        Assert.NotEqual(mine.green.activeSelf, mine.purple.activeSelf);

        PlayerPrefs.SetInt("ZeroRateAppMenu", 1);
        var google = Backgrounds();
        Assert.True(google.v0.activeSelf);
        Assert.False(google.v1.activeSelf);
    }
}
