/*
 * Checks the app-wide parts against the shipped settings and the running Engine: settings values,
 * language switching through AppState, the Messenger's event table, one AppState across scene
 * loads, the screen dimmer, button and particle scaling, and game-time analytics from scenario
 * points. Each test starts with Fresh, because Engine and Messenger.eventTable are static and
 * shared by every test. Add builds a component the way a loaded scene holds it: fields first,
 * Awake after.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

public class AppCoreTests
{
    static void Fresh()
    {
        Engine.Reset();
        Messenger.eventTable.Clear();
    }

    // A component whose fields are set before its Awake, as a scene would hold it.
    static T Add<T>(GameObject go, Action<T> setup) where T : Component
    {
        // Unity delays Awake and OnEnable of a component added to an inactive object until it is
        // activated, so setup runs first and the later SetActive(true) runs Awake with the fields
        // already in place.
        go.SetActive(false);
        T c = go.AddComponent<T>();
        setup(c);
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void AppSettingsAnswersFromTheShippedFile()
    {
        Fresh();
        var info = AppSettings.instance.appInfo;
        Assert.Equal(MageAppType.free, info.activeAppType);
        Assert.Equal("com.example.colouringlite", info.bundleIdentifier);
        Assert.Equal("com.example.colouring", info.fullVersionAppId);
        Assert.Equal("com.example.colouringlite", info.liteVersionAppId);
        Assert.Equal("market://details?id=com.example.colouring", info.GetFullVersionUri());
        Assert.Equal("1.4.2.0", info.bundleVersion);
        Assert.Equal(10402, info.assetBundleCode);
        Assert.True(info.trackFullVersion);
        // The private field is written by reflection to read the value a freemium build would
        // give.
        FieldInfo type = typeof(AppSettings.AppInformation).GetField("_activeAppType", BindingFlags.NonPublic | BindingFlags.Instance);
        type.SetValue(info, MageAppType.freemium); // a freemium build: it is its own full version
        string freemiumFull = info.fullVersionAppId;
        // It is set back to free before the assert, so a failing assert cannot leave the shared
        // AppSettings.instance as freemium for later tests.
        type.SetValue(info, MageAppType.free);
        Assert.Equal("com.example.colouringfreemium", freemiumFull);

        var ui = AppSettings.instance.ui;
        Assert.Equal(MageAppUILang.en, ui.defaultLang);
        Assert.Equal(19, ui.supportedLang.Count);
        Assert.True(ui.supportedLang[MageAppUILang.ru] && ui.supportedLang[MageAppUILang.zh]);
        Assert.False(ui.supportedLang[MageAppUILang.de]);
        Assert.True(AppSettings.instance.iap.enabled);
        Assert.Equal(1, AppSettings.instance.scene.mainIndex);
        Assert.Equal("com.example.drawing", AppSettings.instance.appDomain["drawing"].appLinks[MageAppType.paid].appId);
    }

    [Fact]
    public void ChangingTheLanguageSwitchesObjectsAndScales()
    {
        Fresh();
        var sel = Add<Select_Lang_GObj>(new GameObject("sel"), s =>
        {
            s.ruGO = new GameObject("ru");
            s.enGO = new GameObject("en");
            s.chGO = new GameObject("zh");
        });
        var scaler = Add<LangScaler>(new GameObject("scaler"), s => s.data = new DataLangScaleHolder
        {
            scaler = new Dictionary<MageAppUILang, Vector3> { [MageAppUILang.en] = Vector3.one * 2f, [MageAppUILang.zh] = Vector3.one * 3f }
        });
        // Before any change the default language, en, is active: only enGO shows and the scale is
        // en's 2.
        Assert.True(sel.enGO.activeSelf);
        Assert.False(sel.ruGO.activeSelf || sel.chGO.activeSelf);
        Assert.Equal(Vector3.one * 2f, scaler.transform.localScale);

        LanguageChangedEventArgs raised = null;
        // The assert right after the setter shows that the event is raised inside the setter, and
        // the views have switched by then.
        AppState.instance.AppLanguageChanged += e => raised = e;
        AppState.instance.currentLang = MageAppUILang.zh;
        Assert.Equal(MageAppUILang.zh, raised.lang);
        Assert.True(sel.chGO.activeSelf);
        Assert.False(sel.enGO.activeSelf || sel.ruGO.activeSelf);
        Assert.Equal(Vector3.one * 3f, scaler.transform.localScale);

        AppState.instance.currentLang = MageAppUILang.ru; // no scale for ru: the default language's
        Assert.True(sel.ruGO.activeSelf);
        Assert.False(sel.chGO.activeSelf);
        Assert.Equal(Vector3.one * 2f, scaler.transform.localScale);
    }

    // The listener is gone with its object: the event leaves the table and a broadcast reaches no one.
    [Fact]
    public void MessengerDropsEmptyEventsAndRefusesOtherSignatures()
    {
        Fresh();
        var sel = Add<Select_Lang_GObj>(new GameObject("sel"), s =>
        {
            s.ruGO = new GameObject("ru");
            s.enGO = new GameObject("en");
            s.chGO = new GameObject("zh");
        });
        // The language selector has a listener on this event, so the table holds its signature. A
        // string broadcast, or a listener with no parameters, does not match it, and Messenger
        // throws InvalidOperationException for both.
        Assert.Throws<InvalidOperationException>(() => Messenger.Broadcast("MageAppUIViewEvent.LangUI", "ru"));
        Assert.Throws<InvalidOperationException>(() => Messenger.AddListener("MageAppUIViewEvent.LangUI", () => { }));
        UnityEngine.Object.Destroy(sel.gameObject);
        // Unity's Destroy takes effect only at the end of the frame, so the table is checked after
        // one frame.
        Engine.Frame();
        Assert.False(Messenger.eventTable.ContainsKey("MageAppUIViewEvent.LangUI"));
        Messenger.Broadcast("MageAppUIViewEvent.LangUI", MageAppUILang.ru);
        Messenger.Broadcast("nobody listens", 1, 2, 3, 4);
    }

    [Fact]
    public void AppStateIsOneAndOutlivesSceneLoads()
    {
        Fresh();
        var state = AppState.instance;
        // This second AppState is added while the first is the instance. After the load and a
        // frame it compares equal to null, which for a Unity object means destroyed, while the
        // first stays the instance.
        var second = new GameObject("second").AddComponent<AppState>();
        SceneManager.LoadScene(1);
        Engine.Frame();
        Assert.True(second == null);
        Assert.True(state != null);
        Assert.Same(state, AppState.instance);
    }

    [Fact]
    public void ScreenDimmerKeepsTheScreenOnUntilTheDelay()
    {
        Fresh();
        // The 2 s delay is in game time: the screen is still kept on at 1.9 s and back to the
        // system setting by 2.1 s.
        Add<ScreenDimmer>(new GameObject("dimmer"), d => { d.autoStart = true; d.startDelay = 2f; });
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Engine.RunFor(1.9f);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Engine.RunFor(0.2f);
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
    }

    [Fact]
    public void ButtonsScaleUpOnSmallScreens()
    {
        Fresh();
        Screen.width = 1600;
        Screen.height = 1200;
        Screen.dpi = 400; // 5 inches: 3/4 of the way from 8 to 4 inches, x1.5 at 4
        var small = new GameObject("btn").AddComponent<Caltavel_Buttons_Scaler>();
        // 1600 × 1200 has a 2000-pixel diagonal, which is 5 inches at 400 dpi; the expected 1.375
        // is 1 + 0.5 × (8 − 5) / (8 − 4).
        Assert.Equal(1.375f, small.transform.localScale.x, 4);

        Screen.dpi = 100; // 20 inches: no larger than at 8 inches
        var large = new GameObject("btn2").AddComponent<Caltavel_Buttons_Scaler>();
        Assert.Equal(Vector3.one, large.transform.localScale);
    }

    [Fact]
    public void ParticlesResizeForTheAspectOnHighDpiOnly()
    {
        Fresh();
        TestScene.MainCamera();
        Screen.width = 1920;
        Screen.height = 1080;
        Screen.dpi = 320;
        // The emitter is built inactive so that ParticelResize's Awake sees the 16:9 entry; one
        // frame then runs before its sizes are read.
        ParticleEmitter Emitter()
        {
            var go = new GameObject("particles");
            go.SetActive(false);
            var pe = go.AddComponent<ParticleEmitter>();
            pe.minSize = 1f;
            pe.maxSize = 2f;
            go.AddComponent<ParticelResize>().resizeParam[MageAppAspectRatio.Aspect16by9] =
                new ParticelResize.ResizeParams { scaleSize = 2f, isFullParam = true, offsetPosition = Vector3.up };
            go.SetActive(true);
            Engine.Frame();
            return pe;
        }
        // 1920 × 1080 is 16:9, so at 320 dpi the entry applies: sizes 1 and 2 double to 2 and 4,
        // and the object moves to offsetPosition. At 160 dpi the sizes stay as set.
        var high = Emitter();
        Assert.Equal(2f, high.minSize);
        Assert.Equal(4f, high.maxSize);
        Assert.Equal(Vector3.up, high.transform.localPosition);

        Screen.dpi = 160;
        var low = Emitter();
        Assert.Equal(1f, low.minSize);
        Assert.Equal(2f, low.maxSize);
    }

    [Fact]
    public void ScenarioPointsGiveGameTimeEvents()
    {
        Fresh();
        new GameObject("analytics").AddComponent<AnalyticTimeHolder>();
        // Draw runs from 1.01 to the stop at 3.01, giving 2 s. Dance opens at 3.19 and is still
        // open when RunFor ends near 3.7, and its time is expected among the sent events once the
        // game is paused.
        TestScene.Scenario(new GameObject("scenario"), TestScene.Clip("main", 5f, (1.01f, "Point", "draw"), (3.01f, "Point", "stoppoint"),
            (3.1f, "Point", "stoppoint"), (3.19f, "Point", "dance"))); // a second stop with nothing open: no event
        Engine.RunFor(3.7f);
        Engine.Pause(true);

        Assert.Equal(2, Analytics.SentEvents.Count);
        Assert.Equal("GameTime", Analytics.SentEvents[0].name);
        Assert.Equal(2f, (float)Analytics.SentEvents[0].data["draw"], 3);
        Assert.Equal(0.5f, (float)Analytics.SentEvents[1].data["dance"], 3);
    }
}
