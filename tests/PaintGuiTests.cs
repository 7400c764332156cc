/*
 * Drives the colouring page's sprite GUI with simulated clicks in a test scene. It checks what
 * GUI_Reactions_New and the widget reactions do to the shared ContourAnalyzisSettings marker, to
 * the ContourDrawable being drawn, to the scenario player and to the loaded scene. Page builds the
 * camera, the settings, the named scene objects the GUI looks up and the row of widgets. Drawable
 * and Scenario then add the pages and the scenario steps. Widgets are found by the end of their
 * names, so a name such as 02_button:color=0,0,255 both identifies the widget and carries its
 * action.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Beldero.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The colouring page's GUI: GUI_Reactions_New over the sprite GUI (palette, arrows, home, cheat, modes),
// WidgetSwirlReaction and Caltavel_GUI_Scaler.
public class PaintGuiTests
{
    // camera, page settings, what the GUI finds by name, and a sprite GUI of 1x1 widgets (with a wobble) in a row;
    // a widget name ending in "random" gets a swirl and the given colours as its hidden children
    static GUI_Reactions_New Page(string[] widgets, params string[] randomColours)
    {
        // The scenario variables are static, so they are cleared here and each page starts with
        // none set, even when one test builds several pages in a row.
        ScenarioPlayer.global_vars.Clear();
        TestScene.MainCamera();
        var cas = new GameObject("Settings").AddComponent<ContourAnalyzisSettings>();
        cas.DrawingZoneMaterial = new Material(Shader.Find("Painter/DrawingZone"));
        cas.FillingAndDrawingMaterial = new Material(Shader.Find("Painter/FillingAndDrawing"));
        new GameObject("MainSceneObject");
        new GameObject("UIContainer");
        new GameObject("Fading").AddComponent<Fading>();
        var gui = new GameObject("GUI").AddComponent<SpriteGUIController>();
        for (int i = 0; i < widgets.Length; i++)
        {
            // Widget i stands at x = 2i - 6 on the row y = -4, so the first three sit at -6, -4
            // and -2, two units apart and clear of the 4x4 drawable at the origin.
            var r = TestScene.Quad(widgets[i], new Vector3(i * 2 - 6, -4, 0), Vector2.one, gui.transform);
            r.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            var w = r.gameObject;
            w.AddComponent<SpriteGUIWidget>();
            w.AddComponent<WidgetWobbleReaction>();
            // Only names ending in random get the swirl and the colour children; each child's name
            // carries one of the given colours after :color=.
            if (!w.name.EndsWith("random")) continue;
            w.AddComponent<WidgetSwirlReaction>();
            foreach (var c in randomColours) new GameObject("x:color=" + c).transform.SetParent(w.transform, false);
        }
        // The page component is added after the widget row and pointed at it; the frame that
        // follows lets the components start up before the test clicks anything.
        var page = gui.gameObject.AddComponent<GUI_Reactions_New>();
        page.guiElements_parent = gui.gameObject;
        Engine.Frame();
        return page;
    }

    static GameObject Widget(string suffix)
    {
        // First matches by the end of the name and throws when no widget has that suffix.
        return Object.FindObjectsOfType<SpriteGUIWidget>().First(w => w.name.EndsWith(suffix)).gameObject;
    }

    static void Click(string suffix)
    {
        // Down and up fall on separate frames, so the GUI sees a press and then a release over the
        // same widget.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(Widget(suffix).transform.position));
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);
        Engine.Frame();
    }

    // a 4x4 drawable at the origin; with a template, an 8x8 contour that is all to be coloured
    static ContourDrawable Drawable(string name, bool template = false)
    {
        // Each drawable's SrcPath is its own name; a later drawable given the same SrcPath takes
        // up the painting saved under it.
        var d = TestScene.Quad(name, Vector3.zero, new Vector2(4, 4)).gameObject.AddComponent<ContourDrawable>();
        d.deriv_info = new ContourDerivativeInfo { SrcPath = name };
        if (!template) return d;
        // The UVs run from 0 to 1 over the quad's corners, so the 8x8 mask covers the whole quad.
        d.GetComponent<MeshFilter>().sharedMesh.uv = new[] { Vector2.zero, Vector2.right, Vector2.one, Vector2.up };
        var mask = new Texture2D(8, 8);
        mask.SetPixels32(Enumerable.Repeat(new Color32(255, 255, 0, 0), 64).ToArray());
        d.deriv_info.DstMat = new Material(Shader.Find("Template")) { mainTexture = mask };
        var meta = new ContourDerivativeInfo.ContourMetadata { RefMap = new Pixmap<int>(8, 8), TotalCount = 64, TotalWeight = 64, AverageRadius = 0.1f };
        // RefMap maps each mask cell to its own index and every cell gets a point at its centre,
        // e.g. i = 9 gives (1.5, 1.5), so all 64 points make up TotalCount 64.
        for (int i = 0; i < 64; i++)
        {
            meta.RefMap.pixels[i] = i;
            meta.Points.Add(new Vector2(i % 8 + 0.5f, i / 8 + 0.5f));
        }
        d.deriv_info.Metadata = meta;
        return d;
    }

    [Fact]
    public void ColourWidgetSetsTheMarkerAndGrowsEraserErases()
    {
        Engine.Reset();
        Page(new[] { "01_button:color=255,0,0", "02_button:color=0,0,255", "03_button:color=eraser" });
        var cas = ContourAnalyzisSettings.Instance;
        Click(":color=0,0,255");
        // One second lets the selection reaction finish growing the chosen widget before its scale
        // is read.
        Engine.RunFor(1);
        Assert.Equal(new Color32(0, 0, 255, 255), cas.MarkerColor);
        Assert.False(cas.MarkerIsEraser);
        // The chosen 1x1 widget ends at scale 1.3 while the other colour widgets stay at 1.
        Assert.Equal(1.3f, Widget(":color=0,0,255").transform.localScale.x, 2);
        Assert.Equal(1f, Widget(":color=255,0,0").transform.localScale.x, 2);
        Click(":color=eraser");
        Assert.True(cas.MarkerIsEraser);
    }

    [Fact]
    public void RandomSwirlPicksAColourNotUsedSinceTheLastRound()
    {
        Engine.Reset();
        Page(new[] { "09_button:color=random" }, "255,0,0", "0,255,0", "0,0,255");
        var picked = new List<Color32>();
        for (int i = 0; i < 4; i++)
        {
            Click("=random");
            Engine.RunFor(1);
            picked.Add(ContourAnalyzisSettings.Instance.MarkerColor);
        }
        // With three colours the first three picks cover all of them, and the fourth, from a new
        // round, still differs from the third, the last one picked.
        Assert.Equal(3, picked.Take(3).Distinct().Count());
        Assert.NotEqual(picked[2], picked[3]);
        // Only one of the colour children stays active after the picks.
        Assert.Single(Widget("=random").transform.Cast<Transform>(), t => t.gameObject.activeSelf);
    }

    [Fact]
    public void ArrowsSwitchTheDrawableWhenPossibleAfterTheRefractoryTime()
    {
        Engine.Reset();
        // The arrows ignore clicks for one second after a switch.
        Page(new[] { "05_button:prev", "06_button:next" }).ArrowRefractoryTime = 1;
        ContourDrawable a = Drawable("a"), b = Drawable("b");
        // The Draw step at time 0 starts drawing with a.
        Scenario(TestScene.Clip("page", 1f, (0f, "Draw", "")));
        Engine.RunFor(1);
        Click(":next");
        Assert.True(a.DrawingEnabled); // not complete yet
        a.IsComplete = true;
        Click(":next");
        Assert.True(b.DrawingEnabled && !a.DrawingEnabled);
        // Half a second after the switch, the prev click falls inside the refractory second and is
        // ignored; after another half second it goes through and brings back a.
        Engine.RunFor(0.5f);
        Click(":prev");
        Assert.True(b.DrawingEnabled);
        Engine.RunFor(0.5f);
        Click(":prev");
        Assert.True(a.DrawingEnabled && !b.DrawingEnabled);
    }

    [Fact]
    public void HomeCountsDownToTheRateMenuElseLoadsTheMenuScene()
    {
        Engine.Reset();
        // The rounds share one engine without a reset, so what the home button stores in one round
        // carries over into the next.
        PlayerPrefs.SetInt("ViewRate", 2);
        // with a finished drawing: FirstRate 2 -> home, 1 -> rate; then Chancer 1 -> home, (unfinished: home), 2 -> rate
        foreach (var (enddraw, rate) in new[] { (true, false), (true, true), (true, false), (false, false), (true, true) })
        {
            var gui = Page(new[] { "01_button:home" });
            // RateMenu serves as a template: the menu that appears is its clone, RateMenu(Clone).
            gui.RateAppMenu = new GameObject("RateMenu");
            // Only a round with a finished drawing sets [enddraw]; the unfinished round goes
            // straight home.
            if (enddraw) TestScene.Scenario(new GameObject("scenario"), TestScene.Clip("page", 1f, (0f, "SetVar", "[enddraw]=1")));
            Engine.Frame();
            Click(":home");
            Engine.RunFor(1);
            // While the rate menu is up the GUI stays; the Rate_App_Close message closes the menu
            // and lets home go on.
            Assert.Equal(rate, GameObject.Find("RateMenu(Clone)") != null);
            Assert.Equal(rate, GameObject.Find("GUI") != null);
            if (rate) Messenger.Broadcast("Rate_App_Close");
            Engine.RunFor(1);
            // Either way, a second later the page's GUI is gone and the scene at build index 2 is
            // active.
            Assert.Null(GameObject.Find("GUI"));
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        }
    }

    static void Cheat(ContourDrawable d)
    {
        Click(":cheat");
        // At most 500 frames, each after a 2 ms sleep, about a second of wall time; the loop ends
        // as soon as the drawable reports completion.
        for (int i = 0; i < 500 && !d.IsComplete; i++)
        {
            Thread.Sleep(2); // completeness is counted on a worker thread
            Engine.Frame();
        }
    }

    // the scenario's steps under MainSceneObject, where the page's scripts look for it
    static ScenarioPlayer Scenario(AnimationClip main, params AnimationClip[] others)
    {
        var go = new GameObject("scenario");
        go.transform.SetParent(GameObject.Find("MainSceneObject").transform);
        return TestScene.Scenario(go, main, others);
    }

    [Fact]
    public void CheatCompletesEveryLivingDrawable()
    {
        Engine.Reset();
        Page(new[] { "01_button:color=255,0,0", "07_button:cheat" });
        var a = Drawable("a", true);
        Scenario(TestScene.Clip("page", 1f, (0f, "Draw", "")));
        // Five frames let the Draw step enable a and fade it in before a colour is chosen.
        Engine.Frames(5);
        Click(":color=255,0,0");
        Cheat(a);
        Assert.True(a.IsComplete);
    }

    [Fact]
    public void PageScenarioDrawsUntilTheLastDrawableIsCompleteThenKeepsThePaintings()
    {
        Engine.Reset();
        Page(new[] { "07_button:cheat", "09_button:color=random" }, "255,0,0");
        ContourDrawable b = Drawable("b", true), a = Drawable("a", true);
        int ended = 0;
        Messenger.AddListener(ScenarioStages.Stage_End.EventName, () => ended++);
        // The page clip calls Draw at 0.5 s and sets [DontDrawFromScratch] at 0.6 s; at its end,
        // at 1 s, it plays the 0.5 s clip more only if that variable is set.
        Scenario(TestScene.Clip("page", 1f, (0.5f, "Draw", ""), (0.6f, "SetVar", "[DontDrawFromScratch]=1"), (1f, "PlayIf", "[DontDrawFromScratch]=1:more")),
            TestScene.Clip("more", 0.5f));
        Engine.RunFor(0.6f);
        // After 0.6 s Draw has started with a, although b was made first.
        Assert.True(a.DrawingEnabled && !b.DrawingEnabled);
        Cheat(a);
        Engine.RunFor(1f);
        Assert.False(ScenarioPlayer.GetBoolVar("[enddraw]")); // not the last one
        // NextSequence moves drawing on to b, the last drawable, and completing b sets [enddraw].
        ScenarioStages.Stage_Draw.NextSequence();
        Engine.Frames(3);
        Cheat(b);
        Engine.Frames(3);
        Assert.True(ScenarioPlayer.GetBoolVar("[enddraw]"));
        // Each completed painting is saved under its SrcPath name.
        Assert.True(File.Exists(Application.persistentDataPath + "/SavedTextures/a.painting"));
        Assert.True(File.Exists(Application.persistentDataPath + "/SavedTextures/b.painting"));
        // Stage_End has not fired yet; it comes only once more has played its half second after
        // the page clip.
        Assert.Equal(0, ended);
        Engine.RunFor(0.6f);
        Assert.Equal(0, ended); // the step at the clip's end went on with "more"
        Assert.True(ScenarioPlayer.GetBoolVar("[DontDrawFromScratch]"));
        Engine.RunFor(0.5f);
        Assert.Equal(1, ended);

        Object.Destroy(a.gameObject);
        Object.Destroy(b.gameObject);
        // A new drawable with b's SrcPath loads b's saved painting when Draw starts it, so its
        // average colour matches b's and is not clear.
        var again = Drawable("c", true);
        again.deriv_info.SrcPath = "b";
        Scenario(TestScene.Clip("page", 1f, (0f, "Draw", "")));
        Engine.Frames(3);
        Assert.True(again.DrawingEnabled);
        Assert.Equal(b.AverageColor, again.AverageColor);
        Assert.NotEqual<Color>(Color.clear, again.AverageColor);
    }

    [Fact]
    public void ScenarioChoiceResumesIntoDrawingOrIntoTheDancingClip()
    {
        foreach (bool dancing in new[] { false, true })
        {
            Engine.Reset();
            Page(new[] { "10_button:drawing", "11_button:dancing" });
            // The choice buttons' animation holds a 0.3 s Choose clip, checked to be playing while
            // the choice is open, and a 1 s EndDraw clip.
            var buttons = new GameObject("AnimDrawGUI_New").AddComponent<Animation>();
            buttons.AddClip(new AnimationClip { name = "Choose", length = 0.3f }, "Choose");
            buttons.AddClip(new AnimationClip { name = "EndDraw", length = 1f }, "EndDraw");
            new GameObject("ChooseScriptMini").AddComponent<ChooseScriptMini>();
            var page = Drawable("a");
            // main sets [choose] at 0.1 s, plays dance at 0.2 s if [toplay] is set, and calls Draw
            // at 0.3 s.
            var player = Scenario(TestScene.Clip("main", 1f, (0.1f, "SetVar", "[choose]=1"), (0.2f, "PlayIf", "[toplay]=1:dance"), (0.3f, "Draw", "")),
                TestScene.Clip("dance", 1f));
            Engine.RunFor(0.3f);
            // By 0.3 s the player is disabled and Choose plays, so the scenario waits for the
            // click.
            Assert.False(player.enabled);
            Assert.True(buttons.IsPlaying("Choose"));
            Click(dancing ? ":dancing" : ":drawing");
            // The player comes back between 1.5 s and 2 s after the click; only then does drawing
            // start, or dance play when dancing was chosen.
            Engine.RunFor(1.5f);
            Assert.False(page.DrawingEnabled);
            Engine.RunFor(0.5f);
            Assert.True(player.enabled);
            Assert.Equal(!dancing, page.DrawingEnabled);
            Assert.Equal(dancing, player.GetComponent<Animation>().IsPlaying("dance"));
        }
    }

    [Fact]
    public void DrawingAndDancingSetTheChoiceOnceInTwoSeconds()
    {
        Engine.Reset();
        Page(new[] { "10_button:drawing", "11_button:dancing" });
        // The tap flags are static, so they are reset before the clicks.
        ChooseScriptMini.TapDrawing = ChooseScriptMini.TapDancing = false;
        Click(":drawing");
        // The dancing click comes within two seconds of the drawing click and is ignored; after
        // two more seconds a new tap is taken.
        Click(":dancing");
        Assert.True(ChooseScriptMini.TapDrawing);
        Assert.False(ChooseScriptMini.TapDancing);
        Engine.RunFor(2);
        Click(":dancing");
        Assert.True(ChooseScriptMini.TapDancing);
    }

    [Fact]
    public void SwirlSpinsOrCyclesTexturesForItsDurationAndScalerFollowsScreenSize()
    {
        Engine.Reset();
        Screen.dpi = 256; // 1280 px diagonal: 5 inches
        Page(new[] { "09_button:color=random", "12_button:photo" });
        var spin = Widget("=random").transform;
        var photo = Widget(":photo").AddComponent<WidgetSwirlReaction>();
        photo.rotateTextures = true;
        photo.textures = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
        Widget(":photo").AddComponent<Caltavel_GUI_Scaler>();
        Engine.Frame();
        // The scaler sets the widget's scale from the screen size, 1.375 at 5 inches.
        Assert.Equal(1.375f, Widget(":photo").transform.localScale.x, 3);

        // Clicking the random widget makes it spin, and clicking the photo widget cycles it
        // through its three textures.
        Click("=random");
        Click(":photo");
        var shown = new HashSet<Texture>();
        // The texture is sampled once per frame; seeing more than one texture within 20 frames
        // shows that they change.
        for (int i = 0; i < 20; i++, Engine.Frame()) shown.Add(photo.GetComponent<Renderer>().material.mainTexture);
        Assert.True(shown.Count > 1);
        Engine.RunFor(0.5f);
        // The spin angle has moved away from 0 and stays put over five more frames, so the spin
        // has run out its duration.
        float z = spin.localEulerAngles.z;
        Assert.NotEqual(0, z);
        Engine.Frames(5);
        Assert.Equal(z, spin.localEulerAngles.z);
    }
}
