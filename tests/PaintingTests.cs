/*
 * Paints on a ContourDrawable with simulated mouse and touch strokes and reads the result back
 * from the canvas tiles, the completeness count, the saved painting files and the average colour.
 * It then checks ScreenFader's alpha and CanvasPainter_CPU's blending and tiling directly. Page
 * sets up the shared settings, and Drawable builds a quad whose template admits only its left
 * half. Enable turns drawing on and lets it fade in before any stroke. Completeness is counted off
 * the main thread, so tests wait for it with WaitForWorker before reading it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Beldero.Utils;
using UnityEngine;
using Xunit;

// The colouring page's painting engine: ContourDrawable over CanvasPainter_CPU, and ScreenFader.
public class PaintingTests
{
    static readonly Color32 Red = new Color32(255, 0, 0, 255);

    // camera (76.8 px per unit), the page's settings, and a 4x4 drawable at the origin whose template
    // lets the left half be coloured: a 16x16 mask (g on the left), an 8x8 RefMap of the left cells
    static ContourAnalyzisSettings Page()
    {
        TestScene.MainCamera();
        var cas = new GameObject("Settings").AddComponent<ContourAnalyzisSettings>();
        cas.DrawingZoneMaterial = new Material(Shader.Find("Painter/DrawingZone"));
        cas.FillingAndDrawingMaterial = new Material(Shader.Find("Painter/FillingAndDrawing"));
        // A 64-texel canvas over the 4-unit quad gives 16 texels per world unit; tiles are 32
        // texels wide.
        cas.DrawableResolutionOverride = 64;
        cas.TileSize = 32;
        cas.ZoneFadeDuration = 0.05f;
        // A completeness of 0.2 is enough, but the drawable counts as complete only 2 seconds
        // after reaching it.
        cas.DelayBeforeAccept = 2;
        cas.SufficientCompleteness = 0.2f;
        cas.MarkerColor = Red;
        return cas;
    }

    static ContourDrawable Drawable(bool template, string name = "page")
    {
        var d = TestScene.Quad(name, Vector3.zero, new Vector2(4, 4)).gameObject.AddComponent<ContourDrawable>();
        d.deriv_info = new ContourDerivativeInfo { SrcPath = "book1" };
        if (!template) return d;
        d.GetComponent<MeshFilter>().sharedMesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
        var mask = new Texture2D(16, 16);
        // Mask texel i lies in column i % 16; columns 0 to 7, the left half, get full green and
        // the right half none, and only the green half takes paint and counts.
        mask.SetPixels32(Enumerable.Range(0, 256).Select(i => new Color32(255, (byte)(i % 16 < 8 ? 255 : 0), 0, 0)).ToArray());
        d.deriv_info.DstMat = new Material(Shader.Find("Template")) { mainTexture = mask };
        d.deriv_info.GenerateDistanceFields = true;
        d.deriv_info.MaskDFSize = new Vector2(16, 16);
        // Only the 32 cells whose column i % 8 is below 4 get a point, so TotalCount and
        // TotalWeight are 32; e.g. cell 12 is in column 4 and gets none.
        var meta = new ContourDerivativeInfo.ContourMetadata { RefMap = new Pixmap<int>(8, 8), TotalCount = 32, TotalWeight = 32, AverageRadius = 0.1f };
        for (int i = 0; i < 64; i++)
        {
            meta.RefMap.pixels[i] = i;
            if (i % 8 < 4) meta.Points.Add(new Vector2(i % 8 + 0.5f, i / 8 + 0.5f));
        }
        d.deriv_info.Metadata = meta;
        return d;
    }

    static void Enable(ContourDrawable d)
    {
        d.DrawingEnabled = true;
        Engine.Frames(5); // fades in
    }

    // press at the first point, drag through the others (world units), hold a few frames, release; button -1: a finger
    static void Stroke(int button, params Vector2[] path)
    {
        // Concat adds three copies of the last point, and each point gets its own frame with the
        // finger or button down.
        foreach (var p in path.Concat(Enumerable.Repeat(path.Last(), 3)))
        {
            Vector2 screen = Camera.main.WorldToScreenPoint(p);
            if (button < 0) Input.SetTouches(new Touch { position = screen });
            else
            {
                Input.SetMousePosition(screen);
                Input.SetMouseButton(button, true);
            }
            Engine.Frame();
        }
        // The release takes one more frame, so the stroke has ended before the caller reads
        // anything.
        if (button < 0) Input.ClearTouches();
        else Input.SetMouseButton(button, false);
        Engine.Frame();
    }

    // completeness is counted on a worker thread: wait for it in short frames (well under a second of game time)
    static void WaitForWorker(Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // Each frame advances only 0.0001 s of game time, so waiting barely moves timers such as
        // DelayBeforeAccept before the caller checks IsComplete; after 10 s of wall time it gives
        // up silently and leaves the caller's assert to fail.
        while (!done() && clock.ElapsedMilliseconds < 10000)
        {
            Thread.Sleep(1);
            Engine.Frame(1e-4f);
        }
    }

    // the canvas tile texel under a world point (clear where no tile is)
    static Color32 Canvas(ContourDrawable d, Vector2 world)
    {
        var canvas = d.transform.Find("CanvasCoordSystem");
        var p = canvas.InverseTransformPoint(world);
        // Tiles of 32 texels share their edge texel with the neighbour, so tile k starts at canvas
        // coordinate 31k; e.g. x = 40 lies in tile 1 at texel 9. The point is rounded because
        // texels are centred on whole coordinates.
        int x = Mathf.RoundToInt(p.x), y = Mathf.RoundToInt(p.y), s = 31;
        // Tiles are children named by column and row, such as 1,0.
        var tile = canvas.Find((x / s) + "," + (y / s));
        if (tile == null) return new Color32();
        var tex = (Texture2D)tile.GetComponent<Renderer>().sharedMaterial.mainTexture;
        return tex.GetPixels32()[x % s + (y % s) * tex.width];
    }

    static bool Near(Color32 a, Color32 b)
    {
        // Allows a difference of 1 in each colour channel, as an averaged colour may have; alpha
        // must match exactly.
        return Mathf.Abs(a.r - b.r) <= 1 && Mathf.Abs(a.g - b.g) <= 1 && Mathf.Abs(a.b - b.b) <= 1 && a.a == b.a;
    }

    /// <summary>
    /// Points along y = 0 from x = -1.8 to -0.1, all on the quad's paintable left half.
    /// </summary>
    static readonly Vector2[] LeftHalf = { new Vector2(-1.8f, 0), new Vector2(-1.2f, 0), new Vector2(-0.6f, 0), new Vector2(-0.1f, 0) };

    [Fact]
    public void StrokesByTouchPaintTheMarkerEachTimeAndTheEraserTakesItAway()
    {
        Engine.Reset();
        var cas = Page();
        var d = Drawable(true);
        Enable(d);
        Stroke(-1, LeftHalf);
        // (-0.5, 0.1) is not one of the path's points but lies within the brush, while (-1.2, 1),
        // a whole unit above the path, stays clear.
        Assert.Equal(Red, Canvas(d, new Vector2(-1.2f, 0)));
        Assert.Equal(Red, Canvas(d, new Vector2(-0.5f, 0.1f)));
        Assert.Equal(0, Canvas(d, new Vector2(-1.2f, 1)).a);
        cas.MarkerColor = new Color32(0, 0, 255, 255);
        Stroke(-1, LeftHalf); // a new stroke over the first one
        Assert.Equal(cas.MarkerColor, Canvas(d, new Vector2(-1.2f, 0)));

        cas.MarkerIsEraser = true;
        // Button 0 strokes the same path with the mouse; with MarkerIsEraser set, the stroke
        // clears alpha instead of painting.
        Stroke(0, LeftHalf);
        Assert.Equal(0, Canvas(d, new Vector2(-1.2f, 0)).a);
    }

    [Fact]
    public void StrokeStartedOnAWidgetPaintsNothing()
    {
        Engine.Reset();
        Page();
        var gui = new GameObject("GUI").AddComponent<SpriteGUIController>();
        // The 1-unit widget is centred on (-1.2, 0), in front of the drawable at z = -1, so the
        // stroke below starts on it.
        TestScene.Quad("01_button:color=0,0,255", new Vector3(-1.2f, 0, -1), Vector2.one, gui.transform).gameObject.AddComponent<SpriteGUIWidget>();
        var d = Drawable(true);
        Enable(d);
        Stroke(0, new Vector2(-1.2f, 0), new Vector2(-0.6f, 0), new Vector2(-0.1f, 0));
        // (-0.5, 0) is off the widget yet stays clear, because a stroke that starts on a widget
        // paints nowhere along its path.
        Assert.Equal(0, Canvas(d, new Vector2(-0.5f, 0)).a);
    }

    [Fact]
    public void ColouringTheContourCompletesTheDrawable()
    {
        Engine.Reset();
        var cas = Page();
        cas.MarkerColor = new Color32(0, 128, 255, 255);
        var d = Drawable(true);
        Enable(d);
        Stroke(0, LeftHalf);
        WaitForWorker(() => d.CompletenessIsCalculated);
        // one row of ref cells (x < 4) on each side of y = 0 is reached: 8 of 32
        Assert.Equal(0.25f, d.Completeness);
        Assert.True(Near(cas.MarkerColor, d.AverageColor));
        Assert.False(d.IsComplete);
        Engine.RunFor(cas.DelayBeforeAccept);
        Assert.True(d.IsComplete);

        // the right half is outside the mask and does not count
        d.DrawingEnabled = false;
        // d is disabled before other is enabled, so only other is being drawn.
        var other = Drawable(true, "other");
        Enable(other);
        Stroke(0, new Vector2(0.5f, 0), new Vector2(1.2f, 0), new Vector2(1.8f, 0));
        WaitForWorker(() => other.CompletenessIsCalculated);
        Assert.Equal(0, other.Completeness);

        // AutoWin gives completeness 1 even though no stroke touched the counted half.
        other.AutoWin();
        WaitForWorker(() => other.CompletenessIsCalculated);
        Assert.Equal(1, other.Completeness);
        Engine.RunFor(cas.DelayBeforeAccept);
        Assert.True(other.IsComplete);
    }

    [Fact]
    public void PaintingIsSavedMadeFinalAndShownAgain()
    {
        Engine.Reset();
        Page().SaveHalfDepth = true; // RGBA4444, dithered
        var d = Drawable(true);
        Enable(d);
        Stroke(0, LeftHalf);
        WaitForWorker(() => d.CompletenessIsCalculated);
        d.DrawingEnabled = false;
        // Saves are named by SrcPath, book1 here; they go first to TemporaryTextures and move to
        // SavedTextures when made final.
        string temp = Application.persistentDataPath + "/TemporaryTextures/book1.painting";
        string final = Application.persistentDataPath + "/SavedTextures/book1.painting";
        Engine.Frames(5); // fades out, then saves
        Assert.True(File.Exists(temp));
        // Once it has faded out and saved, the drawable is no longer living.
        Assert.False(d.IsLiving);

        ContourDrawable.TemporarySaves_MakeFinal();
        Assert.True(File.Exists(final) && !File.Exists(temp));

        // shown has the same SrcPath, so with LoadUserDataAtStart it loads book1's final painting
        // on its first frame.
        var shown = Drawable(true, "shown");
        shown.LoadUserDataAtStart = true;
        Engine.Frame();
        Assert.True(shown.LoadedUserData);
        var tex = (Texture2D)shown.GetComponent<Renderer>().sharedMaterial.mainTexture;
        Assert.Equal(Red, tex.GetPixels32()[20 + 31 * 64]); // painting texel under (-0.7, 0)
        Assert.Equal(d.AverageColor, shown.AverageColor);

        // Drawing and stopping again writes a new temporary save; clearing the temporary saves
        // deletes it and keeps the final file.
        d.DrawingEnabled = true;
        Engine.Frames(5);
        d.DrawingEnabled = false;
        Engine.Frames(5);
        Assert.True(File.Exists(temp));
        ContourDrawable.TemporarySaves_Clear();
        Assert.True(!File.Exists(temp) && File.Exists(final));
    }

    [Fact]
    public void WithoutTemplateStrokesAreSavedAsTilesAndReloaded()
    {
        Engine.Reset();
        Page();
        // Without a template the save's name is the SrcPath, an underscore and the object's name,
        // giving book1_free.
        var d = Drawable(false, "free");
        Enable(d);
        // Without a template the zone is the whole screen, so the stroke can start left of the
        // quad, at x = -3.
        Stroke(0, new Vector2(-3, 1), new Vector2(-1, 1), new Vector2(1, 1));
        Assert.Equal(Red, Canvas(d, new Vector2(-1, 1)));
        ContourDrawable.TemporarySaves_MakeFinal();
        Assert.True(File.Exists(Application.persistentDataPath + "/SavedTextures/book1_free.painting"));

        // The drawable is destroyed, and a new one with the same name and SrcPath reloads the
        // tiles: red on the stroke and clear away from it.
        UnityEngine.Object.Destroy(d.gameObject);
        Engine.Frame();
        var again = Drawable(false, "free");
        again.LoadUserDataAtStart = true;
        Engine.Frame();
        Assert.Equal(Red, Canvas(again, new Vector2(-1, 1)));
        Assert.Equal(0, Canvas(again, new Vector2(-1, -2)).a);
    }

    // without a template the zone is the screen's size, wherever the drawable stands
    [Fact]
    public void WithoutTemplateTheZoneIsTheScreenAwayFromTheOrigin()
    {
        Engine.Reset();
        Page();
        var d = Drawable(false, "free");
        d.transform.position = new Vector3(3, 2, 0);
        // The screen's size in world units is the difference between its far and near corners
        // under the main camera.
        var screen = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)) - Camera.main.ScreenToWorldPoint(Vector3.zero);
        Assert.Equal(screen.x, d.DrawingZoneBounds.size.x, 3);
        Assert.Equal(screen.y, d.DrawingZoneBounds.size.y, 3);
    }

    [Fact]
    public void ScreenFaderFlashesOutThenIn()
    {
        Engine.Reset();
        var fader = new GameObject("Fader").AddComponent<ScreenFader>();
        fader.flash_color = Color.red;
        // flash_material is private, so it is read by reflection to get the overlay's alpha.
        var field = typeof(ScreenFader).GetField("flash_material", BindingFlags.NonPublic | BindingFlags.Instance);
        Func<float> alpha = () => ((Material)field.GetValue(fader)).color.a;
        Engine.Frame(0.1f);
        // The fader starts fully covering and, in 0.1 s frames, drops by 0.2 each frame, reaching
        // 0.6 after two more.
        Assert.Equal(1, alpha(), 3);
        Engine.Frames(2, 0.1f);
        Assert.Equal(0.6f, alpha(), 3);
        Engine.RunFor(1, 0.1f);
        // After a second it has finished and direction is back to 0.
        Assert.Equal(0, fader.direction);

        // Setting the static dir to 1 starts the alpha rising again.
        ScreenFader.dir = 1;
        Engine.Frames(3, 0.1f);
        Assert.Equal(0.4f, alpha(), 3);
    }

    // one dab of a (200,100,0,128) brush over a (50,60,70,100) texel in each mode
    [Theory]
    [InlineData(CanvasPainter.PaintModes.Alpha, false, 157, 88, 19, 177)]
    [InlineData(CanvasPainter.PaintModes.AlphaMax, false, 157, 88, 19, 128)]
    [InlineData(CanvasPainter.PaintModes.Add, false, 120, 73, 27, 228)]
    [InlineData(CanvasPainter.PaintModes.Alpha, true, 50, 60, 70, 49)]
    public void PaintModesBlendAsCoded(CanvasPainter.PaintModes mode, bool eraser, int r, int g, int b, int a)
    {
        Engine.Reset();
        var painter = new CanvasPainter_CPU { Parent = new GameObject("Canvas").transform, TileSize = 16 };
        painter.Brush = new CanvasPainterBrush { BrushSize = 3, Color = new Color32(200, 100, 0, 128) };
        painter.Begin();
        painter.Paint(8, 8); // brush centre on texel 8,8
        painter.End();
        painter.PaintMode = mode;
        painter.EraserMode = eraser;
        var pm = new Pixmap<Color32>(1, 1, new Color32(50, 60, 70, 100));
        // The offset of -8, -8 lines the one-texel pixmap up with the dab's centre texel 8,8, so
        // pixel 0 receives the blend.
        painter.PaintPixmap(pm, -8, -8);
        // The expected values fit the over rule with results truncated. For Alpha, a = 128 + 100 ×
        // (1 - 128/255) = 177 and r = (200 × 128 + 50 × 49.8) / 177.8 = 157. AlphaMax keeps that
        // colour with alpha max(128, 100). Add sums the alphas to 228 and adds each channel's
        // alpha-weighted values over 255, r = (200 × 128 + 50 × 100) / 255 = 120. The eraser keeps
        // the colour and leaves alpha 100 × (1 - 128/255) = 49.
        Assert.Equal(new Color32((byte)r, (byte)g, (byte)b, (byte)a), pm.pixels[0]);
    }

    [Fact]
    public void OverlappingDabsPaintATexelOncePerStroke()
    {
        Engine.Reset();
        var painter = new CanvasPainter_CPU { Parent = new GameObject("Canvas").transform, TileSize = 16 };
        painter.Brush = new CanvasPainterBrush { BrushSize = 5, Color = new Color32(0, 0, 255, 128) };
        Func<int, byte> dab = x =>
        {
            painter.Begin();
            painter.Paint(x, 8);
            painter.End();
            // Each call reads texel 8,8 of tile 0,0, inside a brush of size 5 centred at x = 8 or
            // 9.
            return painter.Tiles[new Vector2i(0, 0)].pixmap[8, 8].a;
        };
        Assert.Equal(128, dab(8));
        Assert.Equal(128, dab(9));  // the same stroke overlaps it
        Input.SetMouseButton(0, true);
        Engine.Frame();             // a new press starts a new stroke
        // In a new stroke the texel is painted over itself: 128 + 128 × (1 - 128/255) = 191 after
        // truncation.
        Assert.Equal(191, dab(8));
    }

    // a tile shows each texel one canvas unit wide, centred on its whole coordinate, the edge texels shared with the neighbours
    [Fact]
    public void TileShowsItsTexelsAtTheirCanvasCoordinates()
    {
        Engine.Reset();
        var painter = new CanvasPainter_CPU { Parent = new GameObject("Canvas").transform, TileSize = 16 };
        painter.Brush = new CanvasPainterBrush { BrushSize = 3, Color = Red };
        painter.Begin();
        painter.Paint(20, 8);
        painter.End();
        // With TileSize 16 and shared edge texels, tiles step by 15, so x = 20 lies in tile 1,
        // whose texels 15 to 30 span 14.5 to 30.5.
        Assert.Equal(new Rect(14.5f, -0.5f, 16, 16), painter.Tiles[new Vector2i(1, 0)].mesh.FullUVRect());
    }
}
