/*
 * Exercises cross-promotion end to end against the scripted engine. A promo state parsed from JSON
 * picks the apps for each language and round-trips through a file, and loaders put icon copies
 * into scene slots. Remote settings are copied into PlayerPrefs and set how many promos load. A
 * tapped icon opens an animated banner, and its close button removes it. Each test first calls
 * Fresh, and RegisterPromo must run before anything asks for an app's prefabs, because they are
 * found only under the Resources keys it builds.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class CrossPromotionTests
{
    /// <summary>
    /// Static state outlives a test: the engine, the messenger's listeners, the promo touch lock
    /// and the cached state path. Fresh must come first in every test, or a stale listener, lock or
    /// file path from an earlier test changes what this one sees.
    /// </summary>
    static void Fresh()
    {
        Engine.Reset();
        Messenger.eventTable.Clear();
        OpenUIViewPromo.lockPromoTouches = false;
        // a new launch: the state's path is kept per run (persistentDataPath is fresh per Reset)
        typeof(CrossPromoState).GetField("_localUri", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // The icon and banner prefabs of an app as the build holds them in Resources.
    static void RegisterPromo(string app, string lang)
    {
        // Keys follow the asset names checked in the first test: app tag, ico or banner, bundle
        // code, language. Here the code is always 1, so a lookup for another code or language
        // finds no prefab.
        string path = "svc-cross-promotion/google-prefab-" + app + "-";
        // The icon is named app plus language, so its clones read e.g. "puzzlesen(Clone)". The
        // collider lets taps hit it.
        var icon = TestScene.Quad(app + lang, Vector3.zero, Vector2.one).gameObject;
        icon.AddComponent<BoxCollider>();
        Resources.Register(path + "ico-1-" + lang, icon);

        var banner = new GameObject("banner-" + app + lang);
        var anim = banner.AddComponent<Animation>();
        // Both clips are stored under the constant names the banner looks up: a 1 s intro and a
        // 0.5 s background loop.
        anim.AddClip(new AnimationClip { length = 1f }, CrossConstants.animIntroClipName);
        anim.AddClip(new AnimationClip { length = 0.5f }, CrossConstants.animBackgroundClipName);
        TestScene.Quad("art", new Vector3(0.5f, 0.25f, 0), new Vector2(4, 3), banner.transform);
        // The art keeps its 4x3 size to be fitted later. The bg quad carries AdaptToScreenSize,
        // and the banner test expects it stretched to the whole screen.
        TestScene.Quad("bg", new Vector3(0.5f, 0.25f, 0.1f), new Vector2(2, 1.5f), banner.transform).gameObject.AddComponent<AdaptToScreenSize>();
        var close = new GameObject("close");
        close.transform.SetParent(banner.transform);
        close.transform.position = new Vector3(2f, 1.25f, -0.5f);
        close.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        // The close button switches the CrossPromotionView off. The banner test taps it and
        // expects the UIContainer emptied and the view mode back to None.
        close.AddComponent<CloseUIView>().modeUIView = MageAppUIViewMode.CrossPromotionView;
        Resources.Register(path + "banner-1-" + lang, banner);
    }

    /// <summary>
    /// A press held for one frame and released the next, so input sees a down and then an up. It
    /// needs a main camera to turn the world point into a screen point.
    /// </summary>
    static void Tap(Vector3 world)
    {
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(world));
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);
        Engine.Frame();
    }

    [Fact]
    public void PromoStateListsValidBundlesOfALanguageAndIsSavedAndReadBack()
    {
        // Priorities hold duplicates and an unknown tag x. Bundles include one without an icon
        // code (c) and one limited to a single language (b).
        Fresh();
        var state = CrossPromoState.CreateFromString(@"{""_priorities"":[
            {""_lang"":2,""_tags"":[""b"",""a"",""b""]}, {""_lang"":0,""_tags"":[""a"",""c"",""x"",""b""]}],
            ""_bundles"":[{""_appTag"":""a"",""_icoBundleCode"":""3"",""_bannerBundleCode"":""4"",""_languages"":[1,2]},
            {""_appTag"":""b"",""_icoBundleCode"":""1"",""_bannerBundleCode"":""1"",""_languages"":[2]},
            {""_appTag"":""c"",""_icoBundleCode"":"""",""_bannerBundleCode"":""1"",""_languages"":[1]}]}");
        // The list with _lang 2 is the one read for ru. Its duplicate b collapses to its first
        // place, so b, a, b yields b, a.
        Assert.Equal(new[] { "b", "a" }, state.GetTagsListForLanguage(MageAppUILang.ru).Select(b => b.appTag));
        // en has no list of its own: the one for none; c has no icon, x is unknown, b is not in English
        AppBundleInfo a = state.GetTagsListForLanguage(MageAppUILang.en).Single();
        // Asset names join the tag with each bundle's own code (3 for the icon, 4 for the banner)
        // and the language's short name.
        Assert.Equal("google-prefab-a-ico-3-en", a.GetIconAssetBundleName(MageAppUILang.en));
        Assert.Equal("google-prefab-a-banner-4-en", a.GetBannerAssetBundleName(MageAppUILang.en));

        // The file goes into the svc-cross-promotion folder under persistentDataPath, and reading
        // it back gives the same ru order.
        Assert.True(state.SaveToFile());
        Assert.True(File.Exists(Application.persistentDataPath + "/svc-cross-promotion/google-crosspromostate-1.json"));
        Assert.Equal(new[] { "b", "a" }, CrossPromoState.CreateInstanceFromSavedData().GetTagsListForLanguage(MageAppUILang.ru).Select(b => b.appTag));
        // a broken saved file: the state shipped with the app
        File.WriteAllText(CrossPromoState.localUri, "{broken");
        // The fallback lists drawing, then puzzles for ru.
        Assert.Equal(new[] { "drawing", "puzzles" }, CrossPromoState.CreateInstanceFromSavedData().GetTagsListForLanguage(MageAppUILang.ru).Select(b => b.appTag));
    }

    [Fact]
    public void DemoLoadersPlaceIconsOfPromotedAppsAndReplaceThemOnLanguageChange()
    {
        Fresh();
        SysUtilsProxy.installedApps.Add("com.example.drawinglite"); // installed apps are not promoted
        // Only puzzles gets prefabs. The single icon expected below must be the puzzles one, since
        // the installed app is skipped.
        RegisterPromo("puzzles", "en");
        RegisterPromo("puzzles", "ru");
        new GameObject("run").AddComponent<DemoRunPromoLoader>();
        var slot = new GameObject("slot").transform;
        slot.position = new Vector3(3, 1, 0);
        slot.localScale = new Vector3(2, 2, 1);
        // The helper's renderer, not the slot's scale of 2, sets the icon size. The icon is
        // expected at 1.5 x 1.5, centred on the slot's x and y, with z at -25.
        var helper = TestScene.Quad("helper", new Vector3(3, 1, 0), new Vector2(1.5f, 1.5f));
        var loader = new GameObject("icons").AddComponent<DemoPromoIconsLoader>();
        loader.containers = new[] { slot };
        loader.sizes = new Renderer[] { helper };

        Engine.Frame();
        var icon = slot.GetComponentInChildren<PromoIconCopy>();
        Assert.Equal("puzzlesen(Clone)", icon.name);
        Assert.Equal(new Vector3(3, 1, -25), icon.transform.position);
        Assert.Equal(1.5f, CrossUtils.GetRendBounds(icon.gameObject).size.x, 4);
        Assert.Equal(1.5f, CrossUtils.GetRendBounds(icon.gameObject).size.y, 4);

        // One frame after the language change the English copy must be gone. Single fails if the
        // new copy were only added beside it.
        AppState.instance.currentLang = MageAppUILang.ru;
        Engine.Frame();
        Assert.Equal("puzzlesru(Clone)", slot.GetComponentsInChildren<PromoIconCopy>().Single().name);
    }

    [Fact]
    public void RemoteSettingsGoToPrefsAndSetTheNumberOfPromos()
    {
        Fresh();
        RegisterPromo("drawing", "en");
        RegisterPromo("puzzles", "en");
        // Five comma-separated numbers. The test expects the string copied verbatim and, with two
        // apps registered, one icon copy.
        RemoteSettings.Set("PromoPosition", "0,2,0,0,0");
        RemoteSettings.Set("FirstRate", 1);
        RemoteSettings.Set("ViewRate", 5);
        RemoteSettings.Set("RateType", 1);
        new GameObject("rs").AddComponent<RemoteSettingsController>();
        // Two frames let the controller start before the update is raised, and two more let it
        // copy the values into PlayerPrefs.
        Engine.Frames(2);
        RemoteSettings.RaiseUpdated();
        Engine.Frames(2);

        Assert.Equal("0,2,0,0,0", PlayerPrefs.GetString("PromoPosition"));
        // A default of -1 makes a missing key fail instead of reading as 0.
        Assert.Equal(new[] { 1, 5, 1 }, new[] { "FirstRate", "ViewRate", "RateType" }.Select(k => PlayerPrefs.GetInt(k, -1)));
        Assert.Single(CrossManager.instance.GetIconCopiesForCurrentLanguage()); // one position, two apps
        // the language switches are counted from the start
        AppState.instance.currentLang = MageAppUILang.pt;
        // One switch after start must be reported with a count of 1.
        Assert.Equal(1, Analytics.SentEvents.Single(e => e.name == "LangSwitches").data["count"]);
    }

    [Fact]
    public void OfflineTheKeptRemoteSettingsGoToPrefsAtOnce()
    {
        Fresh();
        // With no network, the kept values are copied in the first frame. The existing comment
        // notes the online wait.
        Application.internetReachability = NetworkReachability.NotReachable;
        RemoteSettings.Set("ViewRate", 5);
        new GameObject("rs").AddComponent<RemoteSettingsController>();
        Engine.Frame(); // online it waits up to a second for the update
        Assert.Equal(5, PlayerPrefs.GetInt("ViewRate"));
    }

    [Fact]
    public void TouchOnIconOpensItsBannerWhichAnimatesAndClosingReleasesIt()
    {
        Fresh();
        var cam = TestScene.MainCamera();
        var ui = new GameObject("UIContainer").transform;
        // The UIContainer sits 5 units in front of the camera as its child, and opened banners are
        // parented there.
        ui.SetParent(cam.transform);
        ui.localPosition = new Vector3(0, 0, 5);
        new GameObject("input").AddComponent<InputMT>();
        RegisterPromo("drawing", "en");
        // One promo for the none language, loaded at once. The first copy is then moved to (-3, 0,
        // 0) at unit scale so the tap lands on it.
        CrossManager.instance.SetNumberOfPromosForLanguage(MageAppUILang.none, 1);
        CrossManager.instance.LoadPromoForCurrentLanguage();
        CrossManager.instance.GetIconCopiesForCurrentLanguage()[0].SetParent(null, new Vector3(-3, 0, 0), Vector3.one);

        // While the lock is set, a tap opens nothing, so the UIContainer stays empty.
        OpenUIViewPromo.lockPromoTouches = true;
        Tap(new Vector3(-3, 0, 0));
        Assert.Equal(0, ui.childCount);
        OpenUIViewPromo.lockPromoTouches = false;
        Tap(new Vector3(-3, 0, 0));

        var banner = ui.GetComponentInChildren<PromoBannerCopy>();
        Assert.Equal(MageAppUIViewMode.CrossPromotionView, AppState.instance.uiViewMode);
        // fitted into the screen (4:3 at 8 inches: a tablet keeps 0.911 of the height), centred on the camera
        Bounds art = banner.transform.Find("art").GetComponent<Renderer>().bounds;
        Assert.Equal(10f * 0.9114583f, art.size.y, 3);
        Assert.Equal(0f, art.center.x, 3);
        Assert.Equal(0f, art.center.y, 3);
        Bounds bg = banner.transform.Find("bg").GetComponent<Renderer>().bounds;
        // The bg fills the 4:3 screen 10 units high: 10 x 4/3 = 40/3 wide.
        Assert.Equal(40f / 3f, bg.size.x, 3);
        Assert.Equal(10f, bg.size.y, 3);

        var anim = banner.GetComponent<Animation>();
        Assert.True(anim.IsPlaying("intro"));
        while (anim.IsPlaying("intro")) Engine.Frame();
        float introEnd = Time.time;
        while (!anim.IsPlaying("background") && Time.time < introEnd + 10) Engine.Frame();
        float delay = Time.time - introEnd;
        // Accepted delays run from 3.45 to 6.55 s.
        Assert.InRange(delay, 0.5f + 3f - 0.05f, 0.5f + 6f + 0.05f);

        Tap(banner.transform.Find("close").position);
        Assert.Equal(0, ui.childCount);
        Assert.Equal(MageAppUIViewMode.None, AppState.instance.uiViewMode);
    }

    [Fact]
    public void BannerWithoutItsClipsIsReadyAtOnceAndResets()
    {
        Fresh();
        // One banner has an Animation with only the intro clip, and the other has no Animation at
        // all.
        var withoutClips = TestScene.Quad("banner", Vector3.zero, Vector2.one).gameObject;
        withoutClips.AddComponent<Animation>().AddClip(new AnimationClip { length = 1f }, CrossConstants.animIntroClipName);
        foreach (GameObject prefab in new[] { withoutClips, TestScene.Quad("still", Vector3.zero, Vector2.one).gameObject })
        {
            var original = new GameObject("original").AddComponent<PromoBannerOriginal>();
            original.bannerPrefab = prefab;
            var anim = original.GetCopy().GetComponent<PromoAnimationBehaviour>();
            Engine.Frame();
            // Both must report ready after one frame. The reset must also finish and call back
            // within one frame.
            Assert.True(anim.isReady);
            bool reset = false;
            anim.Reset(() => reset = true);
            Engine.Frame();
            Assert.True(anim.isReady && reset);
        }
    }
}
