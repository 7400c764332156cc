using System.Collections.Generic;
using UnityEngine;

using Beldero.Utils;

// Settings of the colouring page: the marker (colour, eraser, brushes), pen response, canvas resolution,
// fading, completeness rules and how paintings are saved. One active instance in the scene.
[MonoBehaviourSingleton(OnlyActive = true)]
public class ContourAnalyzisSettings : MonoBehaviourSingleton<ContourAnalyzisSettings>
{
    // set by a baking performance measurement, when one was made
    public static bool PerformanceMeasured;
    public static float AutoSpatialResolution = 1;
    public static float MaxBakingPixels = 0; // 0: the screen's pixel count

    // Materials
    public Material DrawingZoneMaterial;
    public Material FillingAndDrawingMaterial;

    // Canvas
    public float SpatialResolution = 1; // screen pixels per canvas texel
    public float SpatialResolutionMin = 1;
    public float SpatialResolutionMax = 8;
    public float PixelsPerCm = 0; // the density the resolution is meant for; 0: any
    public int DrawableResolutionOverride = 0;
    public int TileSize = 64;
    public FilterMode PaintingFilterMode = FilterMode.Bilinear;
    public bool BakeDistanceFields = true;
    public Vector4 BakeCutoffLevelOffset;
    public bool DebugTiles;

    // Marker
    public Color32 MarkerColor = new Color32(255, 0, 0, 255);
    public bool MarkerIsEraser;
    public CanvasPainter.PaintModes PaintMode = CanvasPainter.PaintModes.Alpha;
    public float MarkerScale = 1;
    public float EraserScale = 1.5f;
    public float MarkerTau = 0.02f;      // smoothing time of the stroke
    public float MarkerDistNoTau = 8;    // moves shorter than this (texels) are not smoothed
    public float MarkerTauPow = 1;
    public BrushPreset MarkerBrush = new BrushPreset();
    public BrushPreset EraserBrush = new BrushPreset();

    // Pen (pressure 0..1, altitude 0..1)
    public AnimationCurve PenPressureRadius = AnimationCurve.Linear(0, 1, 1, 1);
    public AnimationCurve PenAngleRadius = AnimationCurve.Linear(0, 1, 1, 1);
    public AnimationCurve PenPressureOpacity = AnimationCurve.Linear(0, 1, 1, 1);
    public AnimationCurve PenAngleOpacity = AnimationCurve.Linear(0, 1, 1, 1);
    public AnimationCurve PenPressureInterval = AnimationCurve.Linear(0, 1, 1, 1);
    public AnimationCurve PenAngleInterval = AnimationCurve.Linear(0, 1, 1, 1);

    // Completeness
    public float ZoneFadeDuration = 0.5f;
    public float ZoneFadeDurationArrow = 0.25f; // the fade when an arrow switches the drawable
    public float SufficientCompleteness = 0.8f;
    public float ResetCompletenessAt = 0.05f;
    public float DelayBeforeAccept = 1;
    public float CompletenessAlphaThreshold = 0.5f;
    public bool NonstopCompletenessCalculations;

    // Saving
    public float SaveScale = 1;
    public bool SaveHalfDepth;
    public bool SaveDither = true;

    public BrushPreset ActiveBrushPreset(bool eraser)
    {
        return eraser ? EraserBrush : MarkerBrush;
    }

    public void ClearBrushCollections(ContourDrawable drawable)
    {
        MarkerBrush.collections.Remove(drawable);
        EraserBrush.collections.Remove(drawable);
    }

    // A kind of brush: its brushes (round, of relative sizes, used in turn or at random, one per dab),
    // the dab interval in brush sizes, and the sound of a stroke.
    [System.Serializable]
    public class BrushPreset
    {
        public float scale = 1;
        public float interval = 0.25f;
        public bool random;
        public float[] sizes = { 1 };
        public AudioSource sound; // looped while the stroke moves

        internal readonly Dictionary<ContourDrawable, BrushCollection> collections = new Dictionary<ContourDrawable, BrushCollection>();

        public BrushCollection GetBrushCollection(ContourDrawable drawable)
        {
            BrushCollection collection;
            if (!collections.TryGetValue(drawable, out collection))
            {
                collection = new BrushCollection(this);
                collections[drawable] = collection;
            }
            return collection;
        }

        public void UpdateSound(bool eraser, float stroke_length)
        {
            if (sound == null) return;
            bool moving = stroke_length > 0;
            if (moving && !sound.isPlaying)
            {
                sound.loop = true;
                sound.Play();
            }
            else if (!moving && sound.isPlaying)
            {
                sound.Stop();
            }
        }
    }

    // The brushes of a preset for one drawable.
    public class BrushCollection
    {
        readonly BrushPreset preset;
        public CanvasPainterBrush[] brushes;
        public int current_id;

        public BrushCollection(BrushPreset preset)
        {
            this.preset = preset;
            brushes = new CanvasPainterBrush[preset.sizes.Length];
            for (int i = 0; i < brushes.Length; i++)
            {
                brushes[i] = new CanvasPainterBrush();
            }
        }

        public CanvasPainterBrush current_brush
        {
            get { return brushes[current_id]; }
        }

        public void Update(float size, Color32 color)
        {
            for (int i = 0; i < brushes.Length; i++)
            {
                brushes[i].BrushSize = size * preset.sizes[i];
                brushes[i].Color = color;
            }
        }
    }
}
