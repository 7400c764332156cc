/*
 * Checks the camera-fitting components against set screen sizes and dpi. Camera_FixIPhoneX is run
 * on tall and 4:3 screens, and Caltavel_SuperCamera fits a rect alone, beside GUI boards and while
 * moving. PositionSetup picks a position by aspect, and ScaleParticlesToCamera scales after its
 * frame delay. Each test resets Engine and builds the main camera with TestScene.MainCamera before
 * anything reads it.
 */
using UnityEngine;
using Xunit;

public class CameraFitTests
{
    [Fact]
    public void FixIPhoneXEnlargesAndLowersTheAnimatedCameraOnATallScreen()
    {
        Engine.Reset();
        Screen.width = 2340; // 19.5:9
        Screen.height = 1080;
        var cam = TestScene.MainCamera();
        cam.transform.position = Vector3.zero;
        var anim = cam.gameObject.AddComponent<Animation>();
        anim.AddClip(new AnimationClip { length = 10f }, "intro");
        anim.Play("intro");
        cam.gameObject.AddComponent<Camera_FixIPhoneX>().reservedHeight = 0.1f;

        Engine.Frame();
        // With reservedHeight 0.1 the size goes from 5 to 5.5 and the camera drops by the added
        // 0.5. On the frame the animation ends it grows by a tenth again, from 5.5 to 6.05, and
        // drops another 0.55 to −1.05. Later frames change nothing.
        Assert.Equal(5.5f, cam.orthographicSize, 4);
        Assert.Equal(-0.5f, cam.transform.position.y, 4);
        anim.Stop();
        Engine.Frame(); // once more on the frame the animation ended
        Assert.Equal(6.05f, cam.orthographicSize, 4);
        Assert.Equal(-1.05f, cam.transform.position.y, 4);
        Engine.Frames(3);
        Assert.Equal(6.05f, cam.orthographicSize, 4);
    }

    [Fact]
    public void FixIPhoneXRemovesItselfOnA4By3Screen()
    {
        Engine.Reset();
        var cam = TestScene.MainCamera();
        var anim = cam.gameObject.AddComponent<Animation>();
        anim.AddClip(new AnimationClip { length = 10f }, "intro");
        anim.Play("intro");
        cam.gameObject.AddComponent<Camera_FixIPhoneX>();
        Engine.Frames(2);
        // On 4:3 the component is gone within two frames and the camera keeps its size and
        // position as built.
        Assert.Null(cam.GetComponent<Camera_FixIPhoneX>());
        Assert.Equal(5f, cam.orthographicSize);
        Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
    }

    static Caltavel_SuperCamera SuperCamera(Vector2 rect, Vector3 pos)
    {
        var sc = new GameObject("super camera").AddComponent<Caltavel_SuperCamera>();
        sc.RectSize = rect;
        sc.CamPos = pos;
        sc.enable = true;
        return sc;
    }

    [Fact]
    public void SuperCameraFitsTheRectAndTheSmallRectOnALargeScreen()
    {
        Engine.Reset();
        Screen.dpi = 400; // 1024x768: a 3.2 inch phone
        var cam = TestScene.MainCamera();
        var sc = SuperCamera(new Vector2(20, 10), new Vector3(1, 2, -10));
        sc.RectSize_small = new Vector2(8, 8);
        sc.CamPos_small = new Vector3(0, 0, -10);
        Engine.Frame();
        Assert.Equal(7.5f, cam.orthographicSize, 4); // the width fits: 20 / (4/3) / 2
        Assert.Equal(new Vector3(1, 2, -10), cam.transform.position);

        Screen.dpi = 160; // an 8 inch tablet
        // The 8 × 8 small rect and its position take over on the larger screen. Half its height,
        // 4, already covers its width at 4:3, since 4 × 2 × 4/3 ≈ 10.7 ≥ 8.
        Engine.Frame();
        Assert.Equal(4f, cam.orthographicSize, 4); // the height fits
        Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
    }

    // A board over the top fifth of the GUI camera's view: the rect fits below it.
    [Fact]
    public void SuperCameraFitsTheRectBesideTheBoards()
    {
        Engine.Reset();
        Screen.dpi = 400;
        var cam = TestScene.MainCamera();
        var gui = new GameObject("GUI Camera").AddComponent<Camera>();
        gui.transform.position = new Vector3(50, 0, -10);
        var sc = SuperCamera(new Vector2(10, 10), new Vector3(0, 0, -10));
        sc.GUICamera = gui;
        sc._UpBoard = TestScene.Quad("up board", new Vector3(50, 4, 0), new Vector2(14, 2)).gameObject;
        Engine.Frame();
        // Size 6.25 gives a view 12.5 high, and its lower four fifths, 10, hold the rect. Centring
        // at 1.25 puts the view at −5 to 7.5 and the rect at −5 to 5.
        Assert.Equal(6.25f, cam.orthographicSize, 4);
        Assert.Equal(1.25f, cam.transform.position.y, 4); // top of the view 7.5, board down to 5

        gui.gameObject.SetActive(false); // no GUI camera: no boards
        Engine.Frame();
        Assert.Equal(5f, cam.orthographicSize, 4);
        Assert.Equal(0f, cam.transform.position.y, 4);
    }

    [Fact]
    public void CameraToDancingMovesTheRectOverTime()
    {
        Engine.Reset();
        Screen.dpi = 400;
        var cam = TestScene.MainCamera();
        var sc = SuperCamera(new Vector2(20, 10), new Vector3(0, 0, -10));
        Engine.Frame(); // size 7.5: a view of 20 x 15
        // The move goes from the 20 × 10 rect to 40 × 30 at x 10 over 1 s; a 40-wide rect at 4:3
        // gives size 15. The expected values after three quarter-second frames are the midpoints,
        // 11.25 and 5, and after two more they are the target.
        sc.CameraToDancing(new Vector2(40, 30), new Vector3(10, 0, -10), new Vector2(40, 30), new Vector3(10, 0, -10), 1f);
        Engine.Frames(3, 0.25f);
        Assert.Equal(11.25f, cam.orthographicSize, 4);
        Assert.Equal(5f, cam.transform.position.x, 4);
        Engine.Frames(2, 0.25f);
        Assert.Equal(15f, cam.orthographicSize, 4);
        Assert.Equal(10f, cam.transform.position.x, 4);
    }

    static Vector3 Placed(int width, int height)
    {
        Screen.width = width;
        Screen.height = height;
        var go = new GameObject("page");
        go.SetActive(false);
        var ps = go.AddComponent<PositionSetup>();
        ps.dictionaryPos[PositionSetup.Aspect.Aspect16by9] = new Vector3(1, 2, 3);
        ps.dictionaryPos[PositionSetup.Aspect.Aspect4by3] = new Vector3(4, 5, 6);
        go.SetActive(true); // Awake with the restored positions, as a loaded scene's object
        return go.transform.localPosition;
    }

    [Fact]
    public void PositionSetupPlacesForTheCameraAspect()
    {
        Engine.Reset();
        TestScene.MainCamera();
        // Each call builds a new object, so positions do not carry over; an aspect with no entry
        // leaves the object at its zero start.
        Assert.Equal(new Vector3(1, 2, 3), Placed(1920, 1080));
        Assert.Equal(new Vector3(4, 5, 6), Placed(768, 1024)); // portrait 3:4
        Assert.Equal(Vector3.zero, Placed(1280, 1024)); // 5:4 has no position
    }

    [Fact]
    public void ScaleParticlesToCameraScalesStartSizeAfterTheDelay()
    {
        Engine.Reset();
        TestScene.MainCamera(384f);
        var root = new GameObject("fx");
        var ps = new GameObject("sparks").AddComponent<ParticleSystem>();
        ps.transform.SetParent(root.transform);
        ps.startSize = 10f;
        root.AddComponent<ScaleParticlesToCamera>().delayInFrames = 2;
        // With delayInFrames 2 the start size is untouched for two frames, halved on the third,
        // and not scaled again after that.
        Engine.Frames(2);
        Assert.Equal(10f, ps.startSize);
        Engine.Frame();
        Assert.Equal(5f, ps.startSize); // 384 / 768
        Engine.Frames(3);
        Assert.Equal(5f, ps.startSize);
    }
}
