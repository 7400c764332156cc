/*
 * Builds small scenes of cameras, flat quads and colliders, steps them frame by frame with Engine,
 * and checks the layout components against coordinates worked out by hand. TextureStretcher and
 * Rendania_CrossScale are checked for the position and scale they set. GuiBoxCollider_MT is
 * checked for the BoxColliders it keeps on its own object for the renderers under its GUI root,
 * mapped from the GUI camera into the main camera's space. CustomScreen is checked for camera
 * borders, renderer bounds and mouse picking. Every test starts from Engine.Reset.
 */
using UnityEngine;
using Xunit;

public class SceneLayoutTests
{
    [Fact]
    public void TextureStretcherStretchesBetweenItsEdgeObjects()
    {
        Engine.Reset();
        var bg = TestScene.Quad("background", Vector3.zero, new Vector2(2, 1));
        var st = bg.gameObject.AddComponent<TextureStretcher>();
        st.topObjTr = new GameObject("top").transform;
        st.topObjTr.position = new Vector3(0, 3, 0);
        st.bottomObjTr = new GameObject("bottom").transform;
        st.bottomObjTr.position = new Vector3(0, -1, 0);
        st.leftObjTr = new GameObject("left").transform;
        st.leftObjTr.position = new Vector3(-4, 0, 0);
        st.rightObjTr = new GameObject("right").transform;
        st.rightObjTr.position = new Vector3(4, 0, 0);
        Engine.Frame();
        // The edges enclose x -4..4 and y -1..3, so the 2-by-1 quad is scaled by 8/2 = 4 and 4/1 =
        // 4 and placed at the box's top-left corner.
        Assert.Equal(new Vector3(-4, 3, 0), bg.transform.position);
        Assert.Equal(new Vector3(4, 4, 1), bg.transform.localScale);
        // Moving the bottom edge to -5 makes the box 3 - (-5) = 8 high, so the 1-high quad needs a
        // y scale of 8.
        st.bottomObjTr.position = new Vector3(0, -5, 0);
        Engine.Frame();
        Assert.Equal(8f, bg.transform.localScale.y, 4);
    }

    [Fact]
    public void TextureStretcherDisablesItselfWithoutRendererOrEdgePair()
    {
        Engine.Reset();
        // One component has no renderer at all. The other has a renderer but only a top edge, so
        // it has no pair of edges to stretch between.
        var plain = new GameObject("plain").AddComponent<TextureStretcher>();
        var topOnly = TestScene.Quad("top only", Vector3.zero, Vector2.one).gameObject.AddComponent<TextureStretcher>();
        topOnly.topObjTr = new GameObject("top").transform;
        Engine.Frame();
        Assert.False(plain.enabled);
        Assert.False(topOnly.enabled);
    }

    [Fact]
    public void CrossScaleSetsTheScaleAtStart()
    {
        Engine.Reset();
        var cs = new GameObject("cross").AddComponent<Rendania_CrossScale>();
        cs.localScaleX = 2;
        cs.localScaleY = 3;
        cs.localScaleZ = 1;
        Engine.Frame();
        Assert.Equal(new Vector3(2, 3, 1), cs.transform.localScale);
    }

    // The GUI camera (size 10 at x 100) shows the GUI; colliders in the main camera's space (size 5) lie where the GUI shows on screen.
    [Fact]
    public void GuiCollidersFollowTheGuiRenderersIntoMainCameraSpace()
    {
        Engine.Reset();
        var main = TestScene.MainCamera(5f, -2000f);
        var gui = new GameObject("GUI Camera").AddComponent<Camera>();
        gui.orthographicSize = 10;
        gui.transform.position = new Vector3(100, 0, -10);
        var guiRoot = new GameObject("gui");
        var button = TestScene.Quad("button", new Vector3(104, 2, 0), new Vector2(2, 2), guiRoot.transform);
        var hidden = TestScene.Quad("hidden", new Vector3(90, 0, 0), new Vector2(4, 4), guiRoot.transform);
        // The second collider, made for hidden in child order, is expected to be disabled like its
        // renderer.
        hidden.enabled = false;
        var mt = new GameObject("colliders").AddComponent<GuiBoxCollider_MT>();
        mt.animDrawGui = guiRoot;
        mt.main = main;
        mt.gui = gui;
        Engine.Frame();
        var boxes = mt.GetComponents<BoxCollider>();
        Assert.Equal(2, boxes.Length);
        // From the GUI camera at x 100 the button is at (4, 2). Scaled by 5/10 this gives (2, 1),
        // and its 2-by-2 size becomes 1 by 1. The z of -1990 is 10 in front of the main camera at
        // -2000.
        Assert.Equal(new Vector3(2, 1, -1990), boxes[0].center);
        Assert.Equal(new Vector3(1, 1, 1), boxes[0].size);
        Assert.False(boxes[1].enabled);
        RaycastHit hit;
        // A ray from the main camera through the screen point where the GUI camera draws the
        // button must hit the button's collider.
        Assert.True(Physics.Raycast(main.ScreenPointToRay(gui.WorldToScreenPoint(button.bounds.center)), out hit));
        Assert.Same(boxes[0], hit.collider);

        // The button is now at (-4, -4) from the GUI camera, which halves to (-2, -2). The
        // collider follows on the next frame.
        button.transform.position = new Vector3(96, -4, 0);
        Engine.Frame();
        Assert.Equal(new Vector3(-2, -2, -1990), boxes[0].center);
    }

    [Fact]
    public void GuiCollidersAreRemadeWhenARendererIsDestroyed()
    {
        Engine.Reset();
        var main = TestScene.MainCamera(5f, -2000f);
        var guiRoot = new GameObject("gui");
        TestScene.Quad("button", new Vector3(4, 2, 0), new Vector2(2, 2), guiRoot.transform);
        var gone = TestScene.Quad("gone", new Vector3(-4, 0, 0), new Vector2(2, 2), guiRoot.transform);
        var mt = new GameObject("colliders").AddComponent<GuiBoxCollider_MT>();
        mt.animDrawGui = guiRoot;
        mt.main = main;
        // Using one camera for both main and gui makes the ratio 1, so the remaining collider
        // keeps the button's own (4, 2).
        mt.gui = main;
        Engine.Frame();
        Object.Destroy(gone.gameObject);
        // Object.Destroy takes effect at the end of a frame, so two frames run before the check,
        // and only one box may remain.
        Engine.Frames(2);
        var box = Assert.Single(mt.GetComponents<BoxCollider>());
        Assert.Equal(new Vector3(4, 2, -1990), box.center);
        Assert.True(box.enabled);
    }

    [Fact]
    public void CustomScreenGivesStageSizeBoundsAndTheObjectUnderTheMouse()
    {
        Engine.Reset();
        var cam = TestScene.MainCamera();
        cam.transform.position = new Vector3(1, 2, -10);
        var stage = new CustomScreen.StageSize();
        // With orthographic size 5 the height is 2 * 5 = 10, and the width 40/3 is that height at
        // a 4:3 aspect. The borders lie half of each around the camera's (1, 2), so the top is 2 +
        // 5 = 7.
        stage.CalcStageSize();
        Assert.Equal(10f, stage.Height, 4);
        Assert.Equal(40f / 3, stage.Width, 4);
        Assert.True(stage.RightTopBorder == new Vector2(1 + 20f / 3, 7));
        Assert.True(stage.LeftBottomBorder == new Vector2(1 - 20f / 3, -3));

        var root = TestScene.Quad("root", new Vector3(3, 0, 0), new Vector2(2, 2));
        TestScene.Quad("child", new Vector3(6, 2, 0), new Vector2(2, 4), root.transform);
        // The root covers x 2..4 and y -1..1, and its child covers x 5..7 and y 0..4. The expected
        // bounds are their union, so the children's renderers count.
        Bounds b = CustomScreen.GetBounds(root.transform);
        Assert.Equal(new Vector3(2, -1, 0), b.min);
        Assert.Equal(new Vector3(7, 4, 0), b.max);
        var empty = new GameObject("empty").transform;
        empty.position = new Vector3(5, 5, 0);
        // A transform with no renderer gives zero-size bounds at its own position.
        Assert.Equal(new Bounds(empty.position, Vector3.zero), CustomScreen.GetBounds(empty));

        root.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        var flat = new GameObject("flat").AddComponent<BoxCollider2D>();
        flat.transform.position = new Vector3(-2, 0, 0);
        // The root's 2-unit box covers x 2..4, so (3.5, 0.5) hits it. The BoxCollider2D, at its
        // default size 1, covers only x -2.5..-1.5.
        Input.SetMousePosition(cam.WorldToScreenPoint(new Vector3(3.5f, 0.5f, 0)));
        Assert.True(CustomScreen.GetMousePos() == new Vector2(3.5f, 0.5f));
        Assert.Same(root.transform, CustomScreen.GetClickObj());
        Assert.Null(CustomScreen.GetClickObj2D());
        // At (-2, 0.2) only the 2D collider is under the mouse, so the 3D pick finds nothing.
        Input.SetMousePosition(cam.WorldToScreenPoint(new Vector3(-2, 0.2f, 0)));
        Assert.Null(CustomScreen.GetClickObj());
        Assert.Same(flat.transform, CustomScreen.GetClickObj2D());
    }
}
