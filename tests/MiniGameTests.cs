/*
 * Builds a mini-game character with its play buttons and hint hand, then checks how each
 * controller category reacts to a held touch. Running, jumping and rotation characters move toward
 * the touch and stay inside the stage, while a staying one never moves. The play buttons take
 * their textures from the lists, and only one can be active at a time. The hint hand shows beside
 * the character, presses a button in turn, and waits while the child touches. Character fills the
 * static buttons, helper and handMat fields that every check reads, so it must run after
 * Engine.Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniGame;
using UnityEngine;
using Xunit;

// Mini-game characters as a scene holds them: the character (a 100x100 body) with its CharacterData, HandHelper and
// controller, its button container (MiniGameBtn over btn_PlayContainer) and the hint hand. The stage is the main
// camera's view: 1024x768 around 0. The touch comes through the stand-in's Input, frames through Engine.
public class MiniGameTests
{
    /// <summary>
    /// Set by Character for the current test, and read by the helpers below.
    /// </summary>
    static MiniGameBtn buttons;
    static HandHelper helper;
    static Material handMat;

    static CharacterData Character(ECategory category, Type controller)
    {
        TestScene.MainCamera(384f);

        var btn = new GameObject("btn_play", typeof(RectTransform));
        ((RectTransform)btn.transform).sizeDelta = new Vector2(200, 200);
        btn.AddComponent<BoxCollider>().size = new Vector3(200, 200, 1);
        btn.AddComponent<ButtonWidgetMG>();
        foreach (var part in new[] { "btn_play_act", "btn_play_pas", "monkey" })
            TestScene.Quad(part, Vector3.zero, new Vector2(200, 200), btn.transform).sharedMaterial = new Material((Shader)null);
        Resources.Register("MiniGame/btn_play", btn);

        buttons = new GameObject("buttons").AddComponent<MiniGameBtn>();
        var container = new GameObject("btn_PlayContainer", typeof(RectTransform));
        container.transform.SetParent(buttons.transform);
        container.transform.position = new Vector3(-180, -500, 0);
        buttons.btnPlay = btn;
        // Three textures in each list. The buttons take them out of the lists, which are expected
        // to end empty.
        buttons.btnActTxtr = Textures("act", 3);
        buttons.btnPasTxtr = Textures("pas", 3);
        buttons.centerTxtr = Textures("center", 3);

        var pers = new GameObject("pers");
        pers.SetActive(false);
        TestScene.Quad("body", Vector3.zero, new Vector2(100, 100), pers.transform);
        var data = pers.AddComponent<CharacterData>();
        data.category = category;
        data.buttonContainer = buttons.transform;
        // Each step covers 0.1 of the distance to the touch.
        data.runningData = new RunningData { moveSpeed = 0.1f };
        data.jumpData = new JumpingData { moveSpeed = 0.1f };
        data.rotationData = new RotationData { moveSpeed = 0.1f };
        data.stayingData = new StayingData { moveSpeed = 0.1f };
        var hand = TestScene.Quad("hand", new Vector3(0, 300, 0), new Vector2(50, 50));
        hand.sharedMaterial = new Material((Shader)null) { color = new Color(1, 1, 1, 0) };
        helper = pers.AddComponent<HandHelper>();
        helper.hand = hand.gameObject;
        // The hand moves at 600 units a second and waits 0.5 s before starting again.
        helper.moveSpeed = 600f;
        helper.delayTime = 0.5f;
        pers.AddComponent(controller);
        pers.SetActive(true);
        new GameObject("input").AddComponent<InputMT>(); // after the character: its Update comes first
        Engine.Frame();
        // Reads the instanced material, the one whose alpha the helper fades.
        handMat = hand.material;
        return data;
    }

    static List<Texture> Textures(string name, int n)
    {
        return Enumerable.Range(0, n).Select(i => (Texture)new Texture2D(1, 1) { name = name + i }).ToList();
    }

    static void Hold(float x, float y)
    {
        // Holds the mouse button down until it is released.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)));
        Input.SetMouseButton(0, true);
    }

    static GameObject Btn(int i) { return buttons._instBtns[i]; }
    static bool Act(int i) { return Btn(i).FindChild("btn_play_act").activeSelf; }
    /// <summary>
    /// The name of the texture on one face of button i.
    /// </summary>
    static string Face(int i, string part) { return Btn(i).FindChild(part).GetComponent<MeshRenderer>().sharedMaterial.mainTexture.name; }

    [Theory]
    [InlineData(ECategory.RUNNING, typeof(RunningController), 30f, 20f)]
    [InlineData(ECategory.JUMPING, typeof(JumpingController), 30f, 0f)]
    [InlineData(ECategory.ROTATION, typeof(RotationController), 30f, 20f)]
    public void CharacterFollowsTheHeldTouchInsideTheStage(ECategory category, Type controller, float x, float y)
    {
        Engine.Reset();
        var t = Character(category, controller).transform;

        if (category == ECategory.RUNNING)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = Camera.main.WorldToScreenPoint(Btn(0).transform.position) });
            Engine.Frames(10);
            Assert.Equal(Vector3.zero, t.position); // it stays while a play button is pressed
            Input.ClearTouches();
            Engine.Frame();
        }

        Hold(300, 200);
        Engine.Frame();
        // One step covers 0.1 of the distance (300, 200), giving (30, 20). The jumping character
        // keeps y at 0.
        Assert.Equal(x, t.position.x, 2);
        Assert.Equal(y, t.position.y, 2);
        if (category == ECategory.ROTATION)
            Assert.True(Vector2.Angle(t.up, new Vector2(270, 180)) < 0.1f); // faces the touch
        else
            Assert.True(t.localScale.x > 0);

        Input.SetMouseButton(0, false);
        Engine.Frames(10);
        Assert.Equal(x, t.position.x, 2); // no touch: it stays

        Hold(-510, -380);
        // After 200 frames toward the corner, the 100 x 100 body rests against the stage's left
        // edge at -512 and never crosses -384 below.
        Engine.Frames(200);
        Bounds body = CustomScreen.GetBounds(t);
        Assert.True(body.min.x >= -512.01f && body.min.y >= -384.01f, body.ToString());
        Assert.Equal(-512f, body.min.x, 1);
        if (category == ECategory.ROTATION)
            Assert.True(Vector2.Angle(t.up, new Vector2(-510, -380) - (Vector2)t.position) < 0.1f);
        else
            Assert.True(t.localScale.x < 0); // turned to the left
    }

    [Fact]
    public void StayingCharacterDoesNotMoveAndRemovesItselfWhenDisabled()
    {
        Engine.Reset();
        var data = Character(ECategory.STAYING, typeof(StayingController));

        Hold(300, 200);
        Engine.Frames(30);
        Assert.Equal(Vector3.zero, data.transform.position);

        data.gameObject.SetActive(false);
        Engine.Frame();
        // Disabling the object removes the controller component itself.
        Assert.Null(data.GetComponent<StayingController>());
    }

    [Fact]
    public void PlayButtonsAreCreatedWithTheListsTexturesAndOneIsActiveAtATime()
    {
        Engine.Reset();
        Character(ECategory.STAYING, typeof(StayingController));
        // Stops the hand so it presses no button during the checks.
        helper.StopHand();

        var container = buttons.gameObject.FindChild("btn_PlayContainer");
        Assert.Equal(3, container.transform.childCount);
        // Buttons sit 180 apart at x 0, 180 and 360, so the container width is 180 x 2 = 360.
        Assert.Equal(360f, ((RectTransform)container.transform).sizeDelta.x);
        var faces = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            Assert.Same(container.transform, Btn(i).transform.parent);
            Assert.Equal(new Vector3(180 * i, 200, 0), Btn(i).transform.localPosition);
            string act = Face(i, "btn_play_act");
            // The active and passive faces share a texture index, e.g. act1 with pas1.
            Assert.Equal("pas" + act.Substring(3), Face(i, "btn_play_pas"));
            faces.Add(act + Face(i, "monkey"));
            Assert.False(Act(i));
        }
        Assert.Equal(3, faces.Select(f => f.Substring(0, 4)).Distinct().Count()); // each texture once: taken from the lists
        Assert.Equal(3, faces.Select(f => f.Substring(4)).Distinct().Count());
        Assert.Empty(buttons.btnActTxtr);
        Assert.Empty(buttons.centerTxtr);

        foreach (int i in new[] { 1, 2 })
        {
            Input.SetTouches(new Touch { fingerId = 0, position = Camera.main.WorldToScreenPoint(Btn(i).transform.position) });
            Engine.Frame();
            Assert.True(buttons.isTouch);
            Input.ClearTouches();
            Engine.Frame();
            Assert.False(buttons.isTouch);
            // Touching button i makes it the only active one and hides its passive face; the touch
            // flag clears on release.
            Assert.Equal(new[] { i }, Enumerable.Range(0, 3).Where(Act).ToArray());
            Assert.False(Btn(i).FindChild("btn_play_pas").activeSelf);
        }
    }

    [Fact]
    public void HandShowsBesideTheCharacterTouchesAPlayButtonInTurnAndStopHandHidesIt()
    {
        Engine.Reset();
        Character(ECategory.RUNNING, typeof(RunningController));
        var hand = helper.hand.transform;

        // Where the hand appears (jumps to) frame by frame, and how its alpha goes.
        var shown = new List<Vector2>();
        var alpha = new List<float>();
        int touched = -1;
        Vector2 last = hand.position;
        for (int f = 0; f < 900 && shown.Count < 7; f++)
        {
            Engine.Frame();
            // A move of more than 20 units in one frame counts as the hand appearing somewhere
            // new.
            if (Vector2.Distance(hand.position, last) > 20f) shown.Add(hand.position);
            last = hand.position;
            alpha.Add(handMat.color.a);
            for (int i = 0; i < 3 && touched < 0; i++)
                if (Act(i)) touched = i;
        }
        Assert.True(touched >= 0);
        Vector2 btn = Btn(touched).transform.position;
        // It appears beside the character at (-50, 0), slides onto it, and repeats; on the third
        // turn it goes to a play button.
        Assert.Equal(new[] { new Vector2(-50, 0), Vector2.zero, new Vector2(-50, 0), Vector2.zero, btn, new Vector2(-50, 0), Vector2.zero }, shown);
        int shownFully = alpha.FindIndex(a => a >= 1f); // fades in, then out
        Assert.True(shownFully > 0 && alpha[shownFully - 1] > 0.5f);
        Assert.Contains(alpha.Skip(shownFully), a => a > 0f && a < 0.5f);
        Assert.False(Act(touched)); // the touch is let go (ResetState)

        Hold(0, 0); // the child touches: the hand stops and stays hidden while the touch is held
        Engine.Frame();
        Vector3 at = hand.position;
        Engine.Frames(300);
        Assert.Equal(0f, handMat.color.a);
        Assert.Equal(at, hand.position);

        Input.SetMouseButton(0, false); // let go: the hand starts again, 0.3 s later than before
        float released = Time.time;
        for (int f = 0; f < 120 && hand.position == at; f++) Engine.Frame();
        Assert.Equal(0.8f, Time.time - released, 1);
        // It reappears beside the character, at the depth it is drawn at.
        Assert.Equal(new Vector3(-50, 0, -1100), hand.position);

        for (int f = 0; f < 900 && !Enumerable.Range(0, 3).Any(Act); f++) Engine.Frame();
        Hold(300, 0); // a finger comes down while the hand presses a play button: the character goes to it
        Engine.Frames(5);
        // The character moved right toward the finger.
        Assert.True(helper.transform.position.x > 0);
    }
}
