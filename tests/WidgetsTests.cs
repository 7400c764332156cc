/*
 * Tests the app's touch widgets and scenario hooks end to end. Ui builds the camera, its
 * UIContainer and InputMT, and Widget creates each component with its fields set before
 * activation. Tap, TapAnswer and Escape feed touches and the Escape key through Input, frame by
 * frame. The assertions then read the shared AppState.instance and AppSettings.instance, Messenger
 * broadcasts caught by listeners, PlayerPrefs, ScenarioPlayer.global_vars, files under the
 * persistent data path and scenes loaded through SceneManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The app's buttons and scenario hooks, touched through the stand-in's Input: InputMT sends OnMouseDownMT
// to the object under a new touch.
public class WidgetsTests
{
    // The main camera with its UIContainer (in front of it, at z 0) and the scene's InputMT; returns the container.
    internal static GameObject Ui()
    {
        Engine.Reset();
        // The static Messenger table and the scenario variables are cleared so each test sees only
        // its own listeners and variables.
        Messenger.eventTable.Clear();
        ScenarioPlayer.global_vars.Clear();
        var container = new GameObject("UIContainer");
        container.transform.SetParent(TestScene.MainCamera().transform);
        // The camera stands at z -10, so a local z of 10 puts the container at world z 0.
        container.transform.localPosition = new Vector3(0, 0, 10);
        new GameObject("input").AddComponent<InputMT>();
        return container;
    }

    // A touchable object at x, its fields set before Awake as a scene would hold them.
    static T Widget<T>(string name, float x = 0f, Transform parent = null, Action<T> setup = null) where T : Component
    {
        var go = new GameObject(name);
        // On an inactive object the new component gets no Awake until SetActive(true) below, after
        // setup has filled its fields.
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        go.transform.position = new Vector3(x, 0, 0);
        // The BoxCollider is what a touch at the object's screen point can hit.
        go.AddComponent<BoxCollider>();
        var c = go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    internal static void Tap(Component c)
    {
        // One frame carries the new touch, and a frame with no touches follows, so the next Tap
        // begins a fresh touch.
        Input.SetTouches(new Touch { fingerId = 0, position = Camera.main.WorldToScreenPoint(c.transform.position) });
        Engine.Frame();
        Input.ClearTouches();
        Engine.Frame();
    }

    // Touches the open gate's answer widget that carries a * b, or a wrong one.
    internal static void TapAnswer(bool right)
    {
        var gate = UnityEngine.Object.FindObjectOfType<ParentalGate>();
        // Array.Find takes the first matching answer. With right set to false, any answer whose
        // value differs from a * b will do.
        Tap(Array.Find(gate.GetComponentsInChildren<ParentalGateAnswer>(), w => (w.value == gate.a * gate.b) == right));
    }

    static void Escape()
    {
        // The key is held for one frame and released for the next, so each call is a separate
        // press.
        Input.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Input.SetKey(KeyCode.Escape, false);
        Engine.Frame();
    }

    [Fact]
    public void QuitAppBtnQuitsOnATouchUnlessWidgetsAreLocked()
    {
        Ui();
        var quit = Widget<QuitAppBtn>("quit");
        AppState.instance.lockWidgets = true;
        Tap(quit);
        Assert.False(Application.HasQuit);
        AppState.instance.lockWidgets = false;
        Tap(quit);
        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void ClearDrawingDeletesTheSavedDrawingsAndClosesItsView()
    {
        var container = Ui();
        string saved = Path.Combine(Application.persistentDataPath, "SavedTextures");
        Directory.CreateDirectory(saved);
        // A saved drawing keeps the folder from being empty when ClearDrawing deletes it.
        File.WriteAllText(Path.Combine(saved, "0.png"), "x");
        int cleared = 0;
        var closed = new List<MageAppUIViewMode>();
        Messenger.AddListener("DoClearMenu", () => cleared++);
        Messenger.AddListener<MageAppUIViewMode>("MageAppUIViewEvent.CloseUIView", closed.Add);
        var view = new GameObject("clearMenu(Clone)");
        view.transform.SetParent(container.transform, false);
        var clear = Widget<ClearDrawing>("yes", 0, view.transform, c => c.modeUIView = MageAppUIViewMode.InAppView);
        AppState.instance.uiViewMode = MageAppUIViewMode.InAppView;

        Tap(clear);
        Assert.False(Directory.Exists(saved));
        Assert.Equal(1, cleared);
        // Unity's bool conversion is false for a destroyed object, so this checks that the view
        // holding the button is gone.
        Assert.False(view);
        Assert.Equal(MageAppUIViewMode.None, AppState.instance.uiViewMode);
        // The close event came once, carrying the button's InAppView mode.
        Assert.Equal(new[] { MageAppUIViewMode.InAppView }, closed);
    }

    [Fact]
    public void OpenClearMenuOpensItsViewOnlyThroughTheParentalGate()
    {
        var container = Ui();
        var prefab = new GameObject("clearMenu");
        Resources.Register("UI/clearMenu", prefab);
        var open = Widget<OpenClearMenu>("clear", 0, null, o =>
        {
            o.prefabUIView = prefab;
            o.modeUIView = MageAppUIViewMode.InAppView;
            o.widgetSettings.parentalGate = true;
        });
        var cancelled = new List<MageAppUIViewMode>();
        Messenger.AddListener<MageAppUIViewMode>("MageAppUIViewEvent.CancelCreateUIView", cancelled.Add);

        Tap(open);
        var gate = container.GetComponentInChildren<ParentalGate>();
        // The mode is a set of flags. While the gate is open, InAppView and ParentalGateView are
        // both set, and no menu exists yet.
        Assert.Equal(MageAppUIViewMode.InAppView | MageAppUIViewMode.ParentalGateView, AppState.instance.uiViewMode);
        Assert.Null(container.FindChild("clearMenu(Clone)"));
        TapAnswer(false); // a wrong answer closes the gate
        Assert.False(gate);
        Assert.Null(container.FindChild("clearMenu(Clone)"));
        Assert.Equal(MageAppUIViewMode.None, AppState.instance.uiViewMode);
        // The wrong answer cancels the view with one CancelCreateUIView event carrying InAppView.
        Assert.Equal(new[] { MageAppUIViewMode.InAppView }, cancelled);

        Tap(open);
        TapAnswer(true);
        // The right answer makes the menu, named with Unity's (Clone) suffix, and leaves only
        // InAppView set.
        Assert.NotNull(container.FindChild("clearMenu(Clone)"));
        Assert.Equal(MageAppUIViewMode.InAppView, AppState.instance.uiViewMode);
    }

    [Fact]
    public void GetFullBtnCloneAsksForTheInAppOrFullVersionViewOrLogsAnError()
    {
        var container = Ui();
        // AppSettings.instance is shared, so the finally block restores iap.enabled and the
        // English prefab path that the test changes.
        var iap = AppSettings.instance.iap;
        string uri = iap.uriPrefabs[MageAppUILang.en];
        var asked = new List<string>();
        Messenger.AddListener<string, GameObject>("mg_iapCreateUIView", (s, c) => asked.Add("iap " + c.name));
        Messenger.AddListener<GameObject, GameObject>("mg_gfvCreateUIView", (c, b) => asked.Add("gfv " + c.name + " " + b.name));
        var error = new StringWriter();
        var stderr = Console.Error;
        try
        {
            // The buttons stand at x -2 and 2 so a touch on one does not land on the other.
            Tap(Widget<GetFullBtnClone>("inApp", -2));
            iap.enabled = false;
            Tap(Widget<GetFullBtnClone>("full", 2));
            // With iap on, the tap asks for the in-app view in the container. With iap off, it
            // asks for the full version view with the container and the button, and the English
            // path becomes UI/GetFullVersionViewControl.
            Assert.Equal(new[] { "iap UIContainer", "gfv UIContainer full" }, asked);
            Assert.Equal("UI/GetFullVersionViewControl", iap.uriPrefabs[MageAppUILang.en]);

            // With every listener removed, the tap on full is expected to write its error, which
            // is caught from Console.Error.
            Messenger.eventTable.Clear();
            Console.SetError(error);
            Tap(GameObject.Find("full").transform);
        }
        finally
        {
            Console.SetError(stderr);
            iap.enabled = true;
            iap.uriPrefabs[MageAppUILang.en] = uri;
        }
        Assert.Contains("full:IAPUILockButton: Not config Get Full Version !", error.ToString());
    }

    [Fact]
    public void EscapeOpensTheExitViewClosesTheOpenViewOrGoesHome()
    {
        var container = Ui();
        var exit = new GameObject("Exit");
        // The exit prefab holds a CloseUIView for BuyFullVersionView, the mode the recognizer
        // gives the exit view.
        Widget<CloseUIView>("no", 0, exit.transform, c => c.modeUIView = MageAppUIViewMode.BuyFullVersionView);
        Resources.Register("UI/Exit", exit);
        var recognizer = new GameObject("recognizer").AddComponent<UIViewRecognizer>();
        recognizer.exitView = exit;
        recognizer.ExitViewMode = MageAppUIViewMode.BuyFullVersionView;

        Escape(); // nothing open: the exit view
        Escape(); // the exit view is already there
        // Two presses leave one exit view in the container, not two.
        Assert.Equal(1, container.transform.childCount);
        Assert.Equal(MageAppUIViewMode.BuyFullVersionView, AppState.instance.uiViewMode);
        Tap(container.FindChild("no").transform);
        Assert.Equal(0, container.transform.childCount);
        Assert.Equal(MageAppUIViewMode.None, AppState.instance.uiViewMode);

        var menu = new GameObject("clearMenu(Clone)");
        menu.transform.SetParent(container.transform, false);
        Widget<ClearDrawing>("yes", -2, menu.transform, c => c.modeUIView = MageAppUIViewMode.InAppView);
        Widget<CloseUIView>("close", 2, menu.transform, c => c.modeUIView = MageAppUIViewMode.InAppView);
        string saved = Path.Combine(Application.persistentDataPath, "SavedTextures");
        Directory.CreateDirectory(saved);
        AppState.instance.uiViewMode = MageAppUIViewMode.InAppView;
        Escape(); // a view is open: its plain close button, never ClearDrawing
        Assert.False(menu);
        // The SavedTextures folder survives, so ClearDrawing at x -2 was not the button used.
        Assert.True(Directory.Exists(saved));
        Assert.Equal(MageAppUIViewMode.None, AppState.instance.uiViewMode);

        int home = 0;
        Messenger.AddListener("Esc_Button_Home", () => home++);
        // With this object present and a second run, Escape broadcasts Esc_Button_Home once and
        // opens no exit view.
        new GameObject("01_button:home");
        Engine.RunFor(1f);
        Escape(); // the home button shows: home
        Assert.Equal(1, home);
        Assert.Equal(0, container.transform.childCount);
    }

    [Fact]
    public void LogoTapAfterTheFirstSecondLoadsTheNextSceneOnce()
    {
        Ui();
        new GameObject("fader").AddComponent<SceneFader>();
        var logo = Widget<LogoTap>("logo");
        var loaded = new List<int>();
        SceneManager.sceneLoaded += (s, m) => loaded.Add(s.buildIndex);
        Tap(logo);
        // A tap within the first second loads nothing.
        Engine.RunFor(1f);
        Assert.Empty(loaded);
        Tap(logo);
        Tap(logo);
        // After two taps, no load has happened 0.6 s later. By 1.6 s exactly one load of build
        // index 1 has happened.
        Engine.RunFor(0.6f);
        Assert.Empty(loaded); // still fading
        Engine.RunFor(1f);
        Assert.Equal(new[] { 1 }, loaded);
    }

    [Fact]
    public void TheEndOfTheLogoScenarioLoadsTheNextScene()
    {
        Ui();
        new GameObject("fader").AddComponent<SceneFader>();
        Widget<LogoTap>("logo", 0, null, l => l.levelToLoad = 2);
        var scenario = new GameObject("scenario");
        scenario.AddComponent<Animation>().clip = new AnimationClip { name = "logo", length = 2f };
        scenario.AddComponent<ScenarioPlayer>();
        var loaded = new List<int>();
        SceneManager.sceneLoaded += (s, m) => loaded.Add(s.buildIndex);
        // The logo clip lasts 2 s. No load happens by 2.5 s, and by 3 s there is one load of scene
        // 2.
        Engine.RunFor(2.5f);
        Assert.Empty(loaded);
        Engine.RunFor(0.5f);
        Assert.Equal(new[] { 2 }, loaded);
    }

    [Fact]
    public void RunClipPlaysForwardAndBackAndFreesTheCloseButtonOnlyWhenFinished()
    {
        Ui();
        var door = new GameObject("door").AddComponent<Animation>();
        var clip = new AnimationClip { name = "open", length = 1f };
        door.AddClip(clip, "open");
        var close = new GameObject("close").AddComponent<CloseUIView>();
        // The close button starts disabled so each switch made by RunClip can be seen.
        close.enabled = false;
        var run = Widget<RunClip>("run", 0, null, r =>
        {
            r.animClip = clip;
            r.playGameObject = door.gameObject;
            r.closeUIView = close.gameObject;
        });

        Tap(run);
        Assert.True(close.enabled);
        Assert.True(door.IsPlaying("open"));
        Assert.Equal(1f, door["open"].speed);
        Tap(run); // still playing
        // A tap while the clip runs switches close off.
        Assert.False(close.enabled);
        Engine.RunFor(1f);
        Assert.False(door.IsPlaying("open"));
        // Once the clip has finished, the next tap plays it backwards from near its end (time
        // above 0.9 of 1 s) and enables close again.
        Tap(run);
        Assert.True(close.enabled);
        Assert.True(door.IsPlaying("open"));
        Assert.Equal(-1f, door["open"].speed);
        Assert.True(door["open"].time > 0.9f);
        Engine.RunFor(1f);
        Assert.False(door.IsPlaying("open"));
    }

    [Fact]
    public void SoundButtonsSwitchMusicAndVoiceRememberedInPrefsAndVol()
    {
        Ui();
        // The menu clip sets [vol] to 1 at its start.
        TestScene.Scenario(new GameObject("scenario"), TestScene.Clip("menu", 1f, (0f, "SetVar", "[vol]=1")));
        var music = new GameObject("music");
        // A 60 s mono clip at 44100 Hz named theme. Its name is the PlayerPrefs key checked below.
        music.AddComponent<AudioSource>().clip = AudioClip.Create("theme", 44100 * 60, 1, 44100, false);
        Resources.Register("Sounds/music", music);
        Widget<CustomAudioModeBtn>("button_sing", -4, null, b => b.uriAudioObject = "Sounds/music");
        var voice = new GameObject("MainVoice").AddComponent<AudioSource>();
        var knobs = new[] { new GameObject("musicKnob").transform, new GameObject("voiceKnob").transform };
        var musicBtn = Widget<SoundBtnReaction>("musicBtn", -2, null, b => b.button = knobs[0].gameObject);
        var voiceBtn = Widget<SoundBtnReaction>("voiceBtn", 2, null, b =>
        {
            b.mode = SoundBtnReaction.SoundMode.voice;
            b.button = knobs[1].gameObject;
        });
        Engine.RunFor(1f);
        var audio = GameObject.Find("_ralvalioAuto_music").GetComponent<AudioSource>();
        // The music knob, given to musicBtn as its button, is expected at x 245 while music is on.
        Assert.Equal(245f, knobs[0].localPosition.x);

        Tap(musicBtn);
        Assert.False(audio.isPlaying);
        // Each GetInt default is the opposite of the expected value, so the check passes only if
        // the key was written.
        Assert.Equal(0, PlayerPrefs.GetInt("theme", 1));
        Tap(musicBtn);
        Assert.True(audio.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("theme", 0));

        Tap(voiceBtn);
        Assert.Equal("0", ScenarioPlayer.global_vars["[vol]"]);
        Assert.Equal(0, PlayerPrefs.GetInt("IsVoice", 1));
        Assert.False(voice.enabled);
        Engine.RunFor(1f);
        // With the voice off, its knob has slid to about x 131 after a second.
        Assert.Equal(131, Math.Round(knobs[1].localPosition.x));
        Tap(voiceBtn);
        Assert.Equal("1", ScenarioPlayer.global_vars["[vol]"]);
        Assert.Equal(1, PlayerPrefs.GetInt("IsVoice", 0));
        Assert.True(voice.enabled);
    }

    [Fact]
    public void VoiceDelayFollowsTheLanguage()
    {
        Ui();
        TestScene.Scenario(new GameObject("scenario"), TestScene.Clip("menu", 1f, (0f, "SetVar", "[voiceDel]=0")));
        new GameObject("vars").AddComponent<SetScenarioVars>();
        // SetScenarioVars replaces the value between 2.9 s and 3.1 s with 2.7, compared through
        // Convert.ToString so the decimal format matches the current culture.
        Engine.RunFor(2.9f);
        Assert.Equal("0", ScenarioPlayer.global_vars["[voiceDel]"]);
        Engine.RunFor(0.2f);
        Assert.Equal(Convert.ToString(2.7f), ScenarioPlayer.global_vars["[voiceDel]"]);
        // Changing currentLang to pt updates the value at once, without another frame.
        AppState.instance.currentLang = MageAppUILang.pt;
        Assert.Equal("4", ScenarioPlayer.global_vars["[voiceDel]"]);
    }

    [Fact]
    public void DestroyViewBroadcastsItsEventOnATouch()
    {
        Ui();
        // EventName sets which Messenger event a touch broadcasts, once per tap.
        var button = Widget<Caltavel_DestroyView>("close", 0, null, b => b.EventName = "CloseInfo");
        int closed = 0;
        Messenger.AddListener("CloseInfo", () => closed++);
        Tap(button);
        Assert.Equal(1, closed);
    }
}
