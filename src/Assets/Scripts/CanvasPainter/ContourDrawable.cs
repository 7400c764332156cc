/*
 * Turns this object's mesh or sprite into a surface the user paints on with a mouse, touch or pen,
 * and measures how much of a reference contour set has been covered. With a template
 * (deriv_info.DstMat), lazily built properties create a drawing-zone overlay, a masked tiled CPU
 * painter placed under a texel-unit coordinate child, a full painting pixmap and texture, and
 * optionally baked mask and zone textures. Without a template, free tiles are painted over the
 * screen-sized area. Update drives fading, PaintNow feeds smoothed pointer positions into Paint,
 * and a thread-pool job copies tiles into the pixmap and counts covered contours for Completeness.
 * Dispose and ResetDrawable tear the lazy state down; paintings are saved to a temporary folder
 * and loaded from a final one.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

using System.IO;

using Beldero.Utils;

public class ContourDrawable : MonoBehaviour
{
    /// <summary>
    /// Per-object multiplier in both resolution formulas; CalcRequiredTextureSize divides screen
    /// size by the result, so larger values give fewer texels per screen pixel.
    /// </summary>
    public float SpatialResolution = 1;
    /// <summary>
    /// Cache for FinalSpatialResolution; any value &lt;= 0 means not yet computed. Only the getter
    /// writes it, so once computed it stays for the component's lifetime.
    /// </summary>
    private float _FinalSpatialResolution = -1;
    public ContourDerivativeInfo deriv_info;
    private bool _eraserState;
    /// <summary>
    /// When true, assigning an average colour also tints sibling objects whose names begin with
    /// this object's name followed by "_".
    /// </summary>
    public bool RecolorSubstituteFrames = true;
    
    public Material ZoneMaterialOverride;
    /// <summary>
    /// A per-object override wins; otherwise the global settings' drawing-zone material is used.
    /// Unity's bool test on a Material also treats a destroyed material as absent.
    /// </summary>
    public Material ZoneMaterial
    {
        get
        {
            if (ZoneMaterialOverride)
            {
                return ZoneMaterialOverride;
            }
            else
            {
                var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
                return cas.DrawingZoneMaterial;
            }
        }
    }
    
    /// <summary>
    /// Computed on first read by the auto formula when performance has been measured, otherwise by
    /// the older density formula, then clamped to the settings' min and max.
    /// </summary>
    public float FinalSpatialResolution
    {
        get
        {
            if (_FinalSpatialResolution <= 0)
            {
                var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
                if (ContourAnalyzisSettings.PerformanceMeasured)
                {
                    _FinalSpatialResolution = CalcSpatialResolution_Auto(cas);
                }
                else
                {
                    _FinalSpatialResolution = CalcSpatialResolution_Old(cas);
                }
                _FinalSpatialResolution = Mathf.Clamp(_FinalSpatialResolution, cas.SpatialResolutionMin, cas.SpatialResolutionMax);
            }
            return _FinalSpatialResolution;
        }
    }
    
    /// <summary>
    /// The auto formula takes the larger of the required resolution and a memory factor: the texel
    /// count at resolution 1 divided by the pixel budget, at least 1. Example: the zone spans
    /// 2000x1500 = 3,000,000 screen pixels with a budget of 1,000,000, so mem = 3; with
    /// AutoSpatialResolution 1 and SpatialResolution 1 the result is 1 * max(1, 3) = 3.
    /// </summary>
    float CalcSpatialResolution_Auto(ContourAnalyzisSettings cas)
    {
        float resolution_req = ContourAnalyzisSettings.AutoSpatialResolution;
        float max_pixels = ContourAnalyzisSettings.MaxBakingPixels;
        // A budget of zero or less falls back to the full screen area.
        if (max_pixels <= 0)
        {
            max_pixels = Screen.width * Screen.height;
        }
        int size_x, size_y;
        float scl_x, scl_y;
        CalcRequiredTextureSize(out size_x, out size_y, out scl_x, out scl_y, 1);
        float mem = Mathf.Max(1, (size_x * size_y) / max_pixels);
        return SpatialResolution * Mathf.Max(resolution_req, mem);
    }
    /// <summary>
    /// The older formula scales the global resolution and divides it by the density ratio when the
    /// ratio is below 1. Example: ppcm 20 against a platform density of 40 gives coef 0.5, so the
    /// result doubles; a ratio of 1 or more leaves it unchanged.
    /// </summary>
    float CalcSpatialResolution_Old(ContourAnalyzisSettings cas)
    {
        float result = SpatialResolution * cas.SpatialResolution;
        float ppcm = cas.PixelsPerCm;
        // An override of 0 or more replaces the global density; an override of exactly 0 then
        // skips the density adjustment because of the ppcm > 0 test.
        if (deriv_info.PixelsPerCmOverride >= 0)
        {
            ppcm = deriv_info.PixelsPerCmOverride;
        }
        if (ppcm > 0)
        {
            float ppcm_coef = ppcm / PlatformUtils.PixelsPerCm;
            result /= Mathf.Min(ppcm_coef, 1);
        }
        return result;
    }
    
    /// <summary>
    /// Fraction of the reference contours covered, written every painting frame by Update from the
    /// background job's counts.
    /// </summary>
    public float Completeness { get; set; }
    public bool IsComplete { get; set; }
    public bool CompletenessIsCalculated { get; private set; }
    public bool NextOnComplete { get; private set; }
    public float FadeAlpha { get; private set; }
    public int FadeDirection { get; set; }
    public bool IgnoreContourRadius { get; set; }
    public float TimeSinceMousePress { get; set; }
    /// <summary>
    /// True for a component set to draw automatically or for derivative info in reproduction mode;
    /// several paths skip blending, saving and completeness in this mode.
    /// </summary>
    public bool ReproductionMode
    {
        get
        {
            return AutoDraw || deriv_info.ReproductionMode;
        }
    }
    
    /// <summary>
    /// Both counters hold the number of reference entries the job found covered; Update sets
    /// ContourWeight to the same value as ContourCount.
    /// </summary>
    [SerializeField] private int ContourWeight;
    [SerializeField] private int ContourCount;
    /// <summary>
    /// Running sums of colour times alpha and of alpha, from which AverageColor derives a weighted
    /// mean.
    /// </summary>
    [SerializeField] private float sumRA, sumGA, sumBA, sumA;
    
    /// <summary>
    /// Returns transparent when no alpha was accumulated; otherwise each channel is its
    /// alpha-weighted mean, clamped to 0..255, with full alpha. Example: sumRA 510 and sumA 2 give
    /// R = 255.
    /// </summary>
    public Color32 AverageColor
    {
        get
        {
            if (sumA <= 0) return Color.clear;
            const float a = 255;
            byte R = (byte)Mathf.Clamp(sumRA / sumA, 0, a);
            byte G = (byte)Mathf.Clamp(sumGA / sumA, 0, a);
            byte B = (byte)Mathf.Clamp(sumBA / sumA, 0, a);
            return new Color32(R, G, B, 255);
        }
        // Stores the RGB bytes directly as sums with sumA 1 for any nonzero alpha, so the getter
        // returns the same RGB. Example: setting (10, 20, 30, 200) stores sums 10, 20, 30 and 1,
        // and the getter yields (10, 20, 30, 255); zero alpha makes it read back as clear.
        set
        {
            AssignAverageColor(value.r, value.g, value.b, value.a > 0 ? 1 : 0);
        }
    }
    
    /// <summary>
    /// Overwrites the four sums, then optionally pushes the resulting colour to substitute siblings
    /// under the same parent.
    /// </summary>
    void AssignAverageColor(
        float r, float g, float b, float a
        )
    {
        sumRA = r; sumGA = g; sumBA = b; sumA = a;
        if (!RecolorSubstituteFrames) return;
        var parent = this.transform.parent;
        if (parent == null) return;
        string prefix = name + "_";
        // Read after the sums are stored so siblings get the normalised colour rather than the raw
        // sums.
        Color RGB = AverageColor;
        for (int i = 0; i < parent.childCount; i++)
        {
            var tfm = parent.GetChild(i);
            // Only siblings named with the prefix are tinted; this object's own name never
            // matches, since it lacks the trailing underscore.
            if (!tfm.name.StartsWith(prefix)) continue;
            var rndr = tfm.GetComponent<Renderer>();
            // Renderer.material gives this renderer its own material instance, so tinting does not
            // touch a shared material asset.
            var skin_mat = rndr.material;
            if (skin_mat.HasProperty("_Color"))
            {
                // Only the RGB is replaced; each sibling keeps its current alpha.
                skin_mat.color = RGB.SetA(skin_mat.color.a);
            }
        }
    }
    
    private bool _DrawingEnabled;
    
    /// <summary>
    /// Setting the same value does nothing; a change runs InitDrawing, which sets drawing up or
    /// clears brush state.
    /// </summary>
    public bool DrawingEnabled
    {
        get
        {
            return _DrawingEnabled;
        }
        set
        {
            if (_DrawingEnabled == value)
            {
                return;
            }
            _DrawingEnabled = value;
            InitDrawing();
        }
    }
    
    public bool LookerStateSave { get; set; }
    
    Mesh DrawingZoneMesh
    {
        get
        {
            return ObjectUtils.GetMesh(this.gameObject);
        }
    }

    /// <summary>
    /// Without a template, the screen's world-space width and height are turned into local-space
    /// vectors by offsetting from the object's position and transforming back, giving a local box
    /// centred at the origin. With a template the mesh's bounds are used.
    /// </summary>
    public Bounds DrawingZoneBounds
    {
        get
        {
            if (!HasTemplate)
            {
                // Falls back to Camera.current when there is no main camera.
                Camera cam = Camera.main;
                if (cam == null)
                {
                    cam = Camera.current;
                }
                Vector3 p1 = cam.ScreenToWorldPoint(new Vector3(0, 0));
                Vector3 p2 = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
                var inv_tm = this.transform.worldToLocalMatrix;
                var pos = this.transform.position;
                Vector3 v1 = new Vector3(p2.x - p1.x, 0, 0);
                Vector3 v2 = new Vector3(0, p2.y - p1.y, 0);
                v1 = inv_tm.MultiplyPoint3x4(pos + v1);
                v2 = inv_tm.MultiplyPoint3x4(pos + v2);
                return new Bounds(Vector3.zero, new Vector3(v1.magnitude, v2.magnitude));
            }
            return DrawingZoneMesh.CalculateBounds();
        }
    }

    /// <summary>
    /// Without a template the screen-sized bounds become the rect; with a template the rect comes
    /// from the mesh's FullUVRect.
    /// </summary>
    public Rect DrawingZoneFullRect
    {
        get
        {
            if (!HasTemplate)
            {
                return DrawingZoneBounds.ToRect();
            }
            return DrawingZoneMesh.FullUVRect();
        }
    }


    /// <summary>
    /// True while the drawing-zone overlay object exists; the painter getter creates it for
    /// templates, and Update destroys it after fading out.
    /// </summary>
    public bool IsLiving
    {
        get
        {
            return _DrawingZone != null;
        }
    }
    
    /// <summary>
    /// A destination material on the derivative info switches most methods between template
    /// painting and free tile painting.
    /// </summary>
    public bool HasTemplate
    {
        get
        {
            return deriv_info.DstMat != null;
        }
    }
    
    public bool HasMesh
    {
        get
        {
            return DrawingZoneMesh != null;
        }
    }

    /// <summary>
    /// Reading PaintingPixmap or canvas_coodrsys creates them, so touching either property makes
    /// this true.
    /// </summary>
    public bool IsDrawingInitialized
    {
        get
        {
            return _PaintingPixmap != null || _canvas_coodrsys != null;
        }
    }

    /// <summary>
    /// Size of one painting texel in world units. Example: a 10x10 local rect with a 100x100
    /// texture and a unit transform gives p_scale (0.1, 0.1), a diagonal of 0.1414, and 0.1414 /
    /// sqrt(2) = 0.1, the side of one square texel. Returns 1 before drawing is initialised.
    /// </summary>
    public float PixelSize
    {
        get
        {
            if (!IsDrawingInitialized) return 1;
            Rect r = DrawingZoneFullRect;
            Vector2i tex_size = PaintingTextureSize;
            Vector2 p_scale = (r.size).Div(tex_size);
            float result = this.transform.TransformDirection(p_scale.To3D()).magnitude;
            float k = Mathf.Sqrt(2);
            result /= k;
            return result;
        }
    }

    /// <summary>
    /// Captured once per reset in Update: the camera's orthographic size measured in texels, and
    /// its offset from this object.
    /// </summary>
    public float CameraSize { get; private set; }
    public Vector3 CameraDiff { get; private set; }

    public Material LoadedUserTextureMaterial { get; private set; }

    /// <summary>
    /// True only when loading at start was requested and a display material for the saved painting
    /// was actually built.
    /// </summary>
    public bool LoadedUserData
    {
        get
        {
            return LoadUserDataAtStart && LoadedUserTextureMaterial != null;
        }
    }

    /// <summary>
    /// Saves and restores the render queue around the shader swap, so a queue set on the material
    /// survives the change.
    /// </summary>
    void SetShaderKeepQueue(Material mat, Shader shader)
    {
        int q = mat.renderQueue;
        mat.shader = shader;
        mat.renderQueue = q;
    }
    
    /// <summary>
    /// Projects the full rect's width and height edges from the object's origin into screen space
    /// with Camera.main and measures their pixel length, divided by the resolution. Example: edges
    /// spanning 800 and 600 screen pixels at resolution 2 give scaled 400x300 and w = 400, h = 300.
    /// Each integer size is at least 1.
    /// </summary>
    void CalcRequiredTextureSize
    (
        out int w, out int h,
        out float scaledW, out float scaledH,
        float spatial_resolution = 1
    )
    {
        Camera cam = Camera.main;
        Rect fullRect = DrawingZoneFullRect;
        Matrix4x4 tm = this.transform.localToWorldMatrix;
        Vector3 offset = this.transform.position;
        Vector3 screenOrigin = cam.WorldToScreenPoint(offset);
        Vector3 vx = new Vector3(fullRect.width, 0, 0);
        Vector3 vy = new Vector3(0, fullRect.height, 0);
        vx = tm.MultiplyVector(vx);
        vy = tm.MultiplyVector(vy);
        vx = cam.WorldToScreenPoint(offset + vx) - screenOrigin;
        vy = cam.WorldToScreenPoint(offset + vy) - screenOrigin;
        scaledW = (vx).To2D().magnitude / spatial_resolution;
        scaledH = (vy).To2D().magnitude / spatial_resolution;
        w = Mathf.Max(1, Mathf.RoundToInt(scaledW));
        h = Mathf.Max(1, Mathf.RoundToInt(scaledH));
    }
    
    /// <summary>
    /// AutoDraw makes ReproductionMode true; FillingAlphaMax scales the filling alpha and the fill
    /// blended into saves; SaveScale multiplies the save downscale factor.
    /// </summary>
    public bool AutoDraw;
    public float FillingAlphaMax = 1.0f;
    public bool ShowHintAnimation = true;
    public float SaveScale = 1f;
    /// <summary>
    /// Clearing the job's enabled flag makes the running thread-pool work item stop at its next
    /// check.
    /// </summary>
    private void OnDestroy()
    {
        StopProcessingThread();
    }

    private void OnApplicationQuit()
    {
        StopProcessingThread();
    }

    /// <summary>
    /// Reached through the DrawingEnabled setter. Disabling clears brush collections and drops
    /// NextOnComplete; enabling resets the drawable when nothing is built yet, then sets filter
    /// mode, tile sets, optional loading, texture size and the starting fade.
    /// </summary>
    void InitDrawing()
    {
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        if (!DrawingEnabled && cas != null)
        {
            cas.ClearBrushCollections(this);
        }
        if (!DrawingEnabled && IsComplete)
        {
            NextOnComplete = false;
        }
        if (!DrawingEnabled || deriv_info.UseSource)
        {
            return;
        }
        if (!IsDrawingInitialized)
        {
            // ResetDrawable clears _DrawingEnabled, so the field is set back directly; going
            // through the setter would run InitDrawing again.
            this.ResetDrawable();
            _DrawingEnabled = true;
        }
        // Still false right after ResetDrawable, since its Dispose cleared the pixmap and
        // coordinate system, so a fresh start also arms NextOnComplete and the hint animation.
        if (!IsDrawingInitialized)
        {
            NextOnComplete = true;
            if (ShowHintAnimation)
            {
                var anim = MonoBehaviourSingleton<DrawableHintAnimator>.Instance;
                if (anim != null)
                {
                    anim.SetDrawable(this);
                }
            }
        }
        // A drawable already showing saved user data, or running without settings, turns drawing
        // back off without the setter and stops here.
        if (LoadedUserData || cas == null)
        {
            _DrawingEnabled = false;
            return;
        }
        // Completeness kept from before that is at or above the reset level means a finished
        // drawing does not advance again.
        if (Completeness >= cas.ResetCompletenessAt)
        {
            NextOnComplete = false;
        }
        CanvasPainter.TextureTile.filter_mode = cas.PaintingFilterMode;
        if (NonemptyTiles == null)
        {
            NonemptyTiles = new Dictionary<Vector2i, bool>();
        }
        // When the scenario variable "[DontDrawFromScratch]" is true, the previous painting is
        // loaded to continue it instead of starting blank.
        if (ScenarioPlayer.GetBoolVar("[DontDrawFromScratch]", false, false))
        {
            LoadUserPainting(false);
        }
        // Forces the size to be recomputed from the current camera and zone instead of a cached
        // value; an existing PaintingTexture still decides the size.
        RecalculatePaintingTextureSize();
        CompletenessIsCalculated = true;
        FadeDirection = +1;
        // With a template, reproduction mode starts fully visible and takes the template's most
        // common colour as the marker; otherwise the fade starts at 0 and Update raises it.
        if (HasTemplate)
        {
            if (!IsLiving)
            {
                // Reading PaintingMaterial here builds it; this applies only while the zone
                // overlay does not exist yet.
                this.GetComponent<Renderer>().sharedMaterial = PaintingMaterial;
            }
            if (deriv_info.ReproductionMode)
            {
                cas.MarkerColor = deriv_info.MostCommonColor;
                ApplyFadeAlpha(1, 1);
            }
            else
            {
                ApplyFadeAlpha(0, 1);
            }
        }
        else
        {
            if (deriv_info.ReproductionMode)
            {
                this.ApplyFadeAlpha(1, 1);
            }
            else if (painter.Tiles.Count != 0)
            {
                this.ApplyFadeAlpha(0, 1);
            }
            else
            {
                this.ApplyFadeAlpha(1, 1);
            }
        }
    }
    
    bool started;
    /// <summary>
    /// Removes the collider and disables a Uni2DSprite, then loads the saved painting when
    /// requested or when no settings object exists; started lets OnEnable skip the enable that
    /// comes before Start.
    /// </summary>
    void Start()
    {
        Collider c = this.GetComponent<Collider>();
        ObjectUtils.TryDestroy(c);
        Uni2DSprite sprite = this.GetComponent<Uni2DSprite>();
        if (sprite != null)
        {
            sprite.enabled = false;
        }
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        if (LoadUserDataAtStart || cas == null)
        {
            ForceLoadUserPainting();
        }
        started = true;
    }

    /// <summary>
    /// Re-enabling repeats the load; ForceLoadUserPainting does nothing once
    /// LoadedUserTextureMaterial exists.
    /// </summary>
    private void OnEnable()
    {
        if (!started) return;
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance ;
        if (LoadUserDataAtStart || cas == null)
        {
            ForceLoadUserPainting();
        }
    }
    
    /// <summary>
    /// For non-template drawables, saves under a shared "GlobalTiles" folder instead of one named
    /// after the source path.
    /// </summary>
    public bool SaveTilesGlobal;
    
    public bool LoadUserDataAtStart;
    
    /// <summary>
    /// Shows an earlier painting for viewing only. It loads the texture as non-readable, so no
    /// pixmap is built. With a template and no zone overlay, the renderer gets either an unlit
    /// material showing the painting or a copy switched to the not-found shader. The component is
    /// then disabled so Update stops.
    /// </summary>
    public void ForceLoadUserPainting()
    {
        if (deriv_info.ReproductionMode)
        {
            return;
        }
        if (!deriv_info.UseSource && LoadedUserTextureMaterial == null)
        {
            LoadUserPainting(true);
            if (HasTemplate && !IsLiving)
            {
                // With a template this means PaintingTexture was set by the non-readable load.
                if (UserPaintingExists)
                {
                    Material mat = RuntimeAssets.MarkGC(new Material(Shader.Find("Unlit/TintedTextureShader")), true);
                    mat.mainTexture = PaintingTexture;
                    LoadedUserTextureMaterial = mat;
                    this.GetComponent<Renderer>().sharedMaterial = mat;
                    LoadUserDataAtStart = true;
                }
                else
                {
                    var notfound_shader = Shader.Find("Custom/UserTexturesNotFound");
                    if (notfound_shader != null)
                    {
                        // Copies the current shared material, keeps its render queue across the
                        // shader swap, and selects the antialiased path through the two keywords.
                        Material mat = RuntimeAssets.MarkGC(this.GetComponent<Renderer>().sharedMaterial.CopyMaterial(), true);
                        SetShaderKeepQueue(mat, notfound_shader);
                        mat.EnableKeyword("VECTOR_AA");
                        mat.DisableKeyword("VECTOR_ON");
                        this.UpdateAA(mat);
                        LoadedUserTextureMaterial = mat;
                        this.GetComponent<Renderer>().sharedMaterial = mat;
                        // Adds or reuses an AntialiasUpdater that points back at this drawable.
                        if (UpdateAntialiasing)
                        {
                            var updater = this.EnsureComponent<AntialiasUpdater>();
                            updater.drawable = this;
                        }
                    }
                }
                this.enabled = false;
            }
        }
    }

    /// <summary>
    /// Sets _AA_Size to twice the length of one 1/255 distance-field step, measured in texture-size
    /// units. Example: MaskDFSize (512, 512) and a 1024x1024 size at resolution 1 give 0.5/255 per
    /// axis, a length of 0.00277, and _AA_Size 0.00555.
    /// </summary>
    internal void UpdateAA(Material mat)
    {
        if (mat.HasProperty("_AA_Size"))
        {
            int size_x, size_y; float scl_x, scl_y;
            CalcRequiredTextureSize(out size_x, out size_y, out scl_x, out scl_y, 1);
            Vector2 tex_dimensions = new Vector2(size_x, size_y);
            float mask_pixel_size  = ((1.0f/255) * (deriv_info.MaskDFSize.Div(tex_dimensions))).magnitude * 2;
            mat.SetFloat("_AA_Size", mask_pixel_size);
        }
    }

    public bool UpdateAntialiasing;

    public Material DebugTilesMaterial;

    /// <summary>
    /// The PaintingPixmap getter calls this method and this method reads PaintingPixmap, so the
    /// flag makes the nested call return at once while the outer call finishes the upload.
    /// </summary>
    bool UpdatePaintingTexture_RecursionLock;
    void UpdatePaintingTexture()
    {
        if (UpdatePaintingTexture_RecursionLock)
        {
            return;
        }
        UpdatePaintingTexture_RecursionLock = true;
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        FilterMode filter_mode = FilterMode.Bilinear;
        if (cas != null)
        {
            filter_mode = cas.PaintingFilterMode;
        }
        // In reproduction mode each painter tile is copied into the pixmap. Tiles advance by size
        // - 1 texels, so neighbours share an edge, shifted by canvas_offset. Example: size 65,
        // tile (2, 1), offset (1, 1) gives x = 127, y = 63.
        if (this.deriv_info.ReproductionMode && this._painter != null)
        {
            foreach (var kv in painter.Tiles)
            {
                var tile = kv.Value;
                int x = tile.tx * (tile.size - 1) - (int)this.canvas_offset.x;
                int y = tile.ty * (tile.size - 1) - (int)this.canvas_offset.y;
                PaintingPixmap.Blit(tile.pixmap, x, y);
            }
        }
        // An existing texture is refreshed in place; otherwise one is created and bound as the
        // main texture in reproduction mode, or as _PaintingTex when no saved-painting material is
        // active.
        if (PaintingTexture != null)
        {
            PaintingPixmap.ToTexture(PaintingTexture);
        }
        else
        {
            PaintingTexture = RuntimeAssets.MarkGC(PaintingPixmap.ToTexture(false), true);
            PaintingTexture.filterMode = filter_mode;
            if (this.deriv_info.ReproductionMode)
            {
                _PaintingMaterial.mainTexture = PaintingTexture;
            }
            else if (cas != null && LoadedUserTextureMaterial == null)
            {
                PaintingMaterial.SetTexture("_PaintingTex", PaintingTexture);
            }
        }
        UpdatePaintingTexture_RecursionLock = false;
    }
    
    /// <summary>
    /// Applies a fade level. Exactly 1 selects the filling shader and _PaintingAlpha 0; any lower
    /// value selects the painting shader and _PaintingAlpha 1. While fading in, the object's
    /// renderer is hidden at full alpha, and the zone material and every tile take new_alpha.
    /// FadeAlpha is stored last.
    /// </summary>
    void ApplyFadeAlpha(float new_alpha, float alpha_step)
    {
        float k = new_alpha == 1 ? 1 : 0;
        if (HasTemplate)
        {
            // On the first fade-out step, disabled while still fully visible, the current pixmap
            // is uploaded before the shader changes.
            if (!DrawingEnabled && FadeAlpha == 1)
            {
                UpdatePaintingTexture();
            }
            if (!deriv_info.ReproductionMode)
            {
                var mat = PaintingMaterial;
                if (k == 1)
                {
                    SetShaderKeepQueue(mat, FillingShader);
                }
                else
                {
                    SetShaderKeepQueue(mat, PaintingShader);
                }
                if (FadeDirection >= 0) // painting
                {
                    if (alpha_step > 0) // resetting
                    {
                        mat.SetFloat("_FillingAlpha", 0);
                    }
                    else // always from the full state
                    {
                        mat.SetFloat("_FillingAlpha", (1 - new_alpha) * this.FillingAlphaMax);
                    }
                    mat.SetFloat("_PaintingAlpha", 1 - k);

                    // Uses 1 - new_alpha, so the object's own renderer is disabled once the
                    // fade-in reaches exactly 1.
                    EnableRendererOnAlpha(this.GetComponent<Renderer>(), 1-new_alpha, true);
                }
                else
                {
                    EnableRendererOnAlpha(this.GetComponent<Renderer>(), new_alpha, true);
                    mat.SetFloat("_FillingAlpha", new_alpha * this.FillingAlphaMax);
                    mat.SetFloat("_PaintingAlpha", new_alpha);
                }
                mat = DrawingZoneMaterial;
                mat.SetColor("_Color", Color.white.SetA(new_alpha));
            }
        }
        // Without a mesh, a fade-in never lowers the level; ApplyFadeAlpha(0, 1) keeps a higher
        // current FadeAlpha.
        if (!HasMesh && FadeDirection >= 0)
        {
            new_alpha = Mathf.Max(new_alpha, FadeAlpha);
        }
        // Reading painter creates it if needed; every tile gets the same alpha and is hidden at
        // exactly 0.
        foreach (var kv in painter.Tiles)
        {
            var tile = kv.Value;
            tile.material.SetColor("_Color", Color.white.SetA(new_alpha));
            EnableRendererOnAlpha(tile.tfm.GetComponent<Renderer>(), new_alpha);
        }
        this.FadeAlpha = new_alpha;
    }

    /// <summary>
    /// One stored alpha used to restore PaintingMaterial's colour after a hide.
    /// </summary>
    float alpha_before_hide = 1;
    /// <summary>
    /// Disables the renderer at exactly 0 and enables it otherwise. With apply_alpha,
    /// PaintingMaterial's colour alpha, not the given renderer's, is saved and zeroed on hide and
    /// restored on show.
    /// </summary>
    void EnableRendererOnAlpha(Renderer rndr, float new_alpha, bool apply_alpha = false)
    {
        var mat = PaintingMaterial;
        if (new_alpha == 0)
        {
            if (rndr.enabled)
            {
                rndr.enabled = false;
            }
            if (apply_alpha && mat.HasProperty("_Color"))
            {
                alpha_before_hide = mat.color.a;
                mat.color = mat.color.SetA(0);
            }
        }
        else
        {
            if (!rndr.enabled)
            {
                rndr.enabled = true;
            }
            if (apply_alpha && mat.HasProperty("_Color"))
            {
                mat.color = mat.color.SetA(alpha_before_hide);
            }
        }
    }
    
    /// <summary>
    /// Gives each tile a black LineRenderer tracing its mesh vertices in order, closed by repeating
    /// the first vertex through i % n. A tile that already has one only copies its renderer's
    /// enabled state.
    /// </summary>
    void DisplayDebugTiles()
    {
        if (_painter == null) return;
        foreach (var kv in _painter.Tiles)
        {
            var tile = kv.Value;
            var lr = tile.tfm.GetComponent<LineRenderer>();
            if (lr != null)
            {
                lr.enabled = tile.tfm.GetComponent<Renderer>().enabled;
                continue;
            }
            lr = tile.tfm.gameObject.AddComponent<LineRenderer>();
            if (DebugTilesMaterial == null)
            {
                DebugTilesMaterial = RuntimeAssets.MarkGC(new Material(Shader.Find("Unlit/TintedTextureShader")), true);
                DebugTilesMaterial.color = Color.black;
            }
            lr.sharedMaterial = DebugTilesMaterial;
            lr.useWorldSpace = false;
            lr.startWidth = 2;
            lr.endWidth = 2;
            lr.startColor = Color.black;
            lr.endColor = Color.black;
            var verts = tile.mesh.vertices;
            var center = tile.mesh.bounds.center;
            int n = verts.Length;
            lr.positionCount = n + 1;
            for (int i = 0; i < n + 1; i++)
            {
                lr.SetPosition(i, center + (verts[i % n] - center) * 1.0f);
            }
        }
    }
    
    /// <summary>
    /// Order matters: it needs settings, shows debug tiles, then stops early for a saved-painting
    /// display, source mode, or a drawable that is disabled and fully faded out.
    /// </summary>
    void Update()
    {
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        if (cas == null)
        {
            return;
        }
        if (cas.DebugTiles)
        {
            DisplayDebugTiles();
        }
        if (LoadedUserTextureMaterial != null)
        {
            return;
        }
        if (deriv_info.UseSource)
        {
            return;
        }
        if (!DrawingEnabled && FadeAlpha == 0)
        {
            return;
        }
        // Per-frame fade step. Example: deltaTime 0.02 and ZoneFadeDuration 0.5 give 0.04, so a
        // full fade takes 25 frames; reproduction mode jumps by 1, and disabling makes the step
        // negative.
        float AlphaStep = Time.deltaTime / cas.ZoneFadeDuration;
        if (deriv_info.ReproductionMode)
        {
            AlphaStep = 1;
        }
        if (!DrawingEnabled)
        {
            AlphaStep = -AlphaStep;
        }
        float new_alpha = Mathf.Clamp01(FadeAlpha + AlphaStep);
        if (new_alpha != FadeAlpha)
        {
            this.ApplyFadeAlpha(new_alpha, AlphaStep);
        }
        // Captured once after initialisation. Example: orthographic size 5 and PixelSize 0.01 give
        // CameraSize 500.
        if (!CameraSizeInitialized && IsDrawingInitialized)
        {
            Camera cam = Camera.main;
            CameraSize = cam.orthographicSize / PixelSize;
            CameraDiff = cam.transform.position - this.transform.position;
            CameraSizeInitialized = true;
        }
        if (DrawingEnabled)
        {
            PaintNow();
            // On the first painting frame after a load, the saved counts are zeroed so the next
            // job result replaces them.
            if (WasLoadedFromSave)
            {
                WasLoadedFromSave = false;
                this.ContourCount = 0;
                this.ContourWeight = 0;
            }
            if (HasTemplate && !ReproductionMode && !WasLoadedFromSave)
            {
                // In nonstop mode, a job is restarted each time its result has been consumed or
                // when none is queued, so coverage is recomputed continuously.
                if (cas.NonstopCompletenessCalculations)
                {
                    if (CompletenessIsCalculated || processingState == null)
                    {
                        StopProcessingThread();
                        CompletenessIsCalculated = false;
                        StartProcessingThread();
                    }
                }
                // The job's sums are colour times alpha, each up to 255*255 per texel. Dividing
                // all four by 255 leaves AverageColor's ratio unchanged. Example: one texel r =
                // 200, a = 255 gives 51000 and 255, then 200 and 1, so R = 200.
                bool processing_is_done = processingState != null && processingState.done;
                if (processing_is_done && !CompletenessIsCalculated)
                {
                    AssignAverageColor(
                        (float)processingState.sumRA / 255f,
                        (float)processingState.sumGA / 255f,
                        (float)processingState.sumBA / 255f,
                        (float)processingState.sumA / 255f
                        );
                    ContourCount = processingState.ref_count;
                    ContourWeight = ContourCount;
                    if (!cas.NonstopCompletenessCalculations)
                    {
                        // Outside nonstop mode, the job's set of tiles with painted texels
                        // replaces NonemptyTiles and is passed to painter.IntersectTileSet.
                        NonemptyTiles = processingState.NonemptyTiles;
                        painter.IntersectTileSet(NonemptyTiles);
                    }
                    CompletenessIsCalculated = true;
                }
                // The larger of the two ratios wins. Example: 30 entries against TotalCount 100
                // give 0.3, and against TotalWeight 60 give 0.5, so Completeness is 0.5.
                float completeness_by_count = (float)ContourCount / (float)deriv_info.Metadata.TotalCount;
                float completeness_by_weight = (float)ContourWeight / (float)deriv_info.Metadata.TotalWeight;
                this.Completeness = Mathf.Max(completeness_by_count, completeness_by_weight);
                // Completion needs coverage above the sufficient level and DelayBeforeAccept
                // seconds since the last press. Example: press at 10.0 with delay 1.5 completes
                // after 11.5. Falling below the reset level revokes it; between the two levels the
                // state is left unchanged.
                if (Completeness > cas.SufficientCompleteness)
                {
                    if (Time.time > TimeSinceMousePress + cas.DelayBeforeAccept)
                    {
                        IsComplete = true;
                    }
                }
                else if (Completeness < cas.ResetCompletenessAt)
                {
                    IsComplete = false;
                    NextOnComplete = true;
                }
            }
        }
        else if (IsLiving && FadeAlpha == 0)
        {
            painter = null;
            canvas_coodrsys = null;
            DrawingZone = null;
            DrawingZoneMaterial = null;
            StopProcessingThread();
            if (HasTemplate)
            {
                SaveUserPainting();
            }
            if (FadeDirection > 0)
            {
                WasLoadedFromSave = false;
            }
        }
    }

    /// <summary>
    /// In reproduction mode PaintNow also runs on every physics step, on top of the call from
    /// Update.
    /// </summary>
    void FixedUpdate()
    {
        if (!ReproductionMode) return;
        if (DrawingEnabled)
        {
            this.PaintNow();
        }
    }
    
    /// <summary>
    /// Casts a ray from the mouse emulator's position along +Z onto the canvas plane and converts
    /// the hit into canvas coordinates, which are texel units. No hit gives mode 0 at the origin.
    /// Right button subtracts 1 and left adds 1, so both together give 0.
    /// </summary>
    void CalculateMouse(out Vector3 mpos, out int paint_mode)
    {
        var mem = MonoBehaviourSingleton<MouseEmulator>.Instance;
        paint_mode = 0;
        mpos = Vector3.zero;
        var trans = canvas_coodrsys.transform;
        Ray ray = new Ray(mem.GetPos(), Vector3.forward);
        Plane canvas_plane = new Plane(trans.forward, trans.position);
        float distance;
        if (!canvas_plane.Raycast(ray, out distance))
        {
            return;
        }
        var raycast_point = ray.GetPoint(distance);
        mpos = trans.worldToLocalMatrix.MultiplyPoint3x4(raycast_point);
        mpos.z = 0;
        if (mem.GetButton(1))
        {
            paint_mode--;
        }
        if (mem.GetButton(0))
        {
            paint_mode++;
        }
    }

    bool startedOnWidget;
    float stroke_length;
    /// <summary>
    /// Reads the pointer, applies the eraser swap, and drops strokes that began over a GUI widget.
    /// While a button is held and the fade is complete, the point goes through the smoother into
    /// Paint; on release it saves free paintings and starts the completeness job.
    /// </summary>
    public void PaintNow()
    {
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        Vector3 pos = Vector3.zero;
        int paint_mode = 0;
        this.CalculateMouse(out pos, out paint_mode);
        if (cas.MarkerIsEraser)
        {
            // With the eraser tool active the sign flips, so the left button erases and the right
            // button paints.
            paint_mode *= -1;
        }
        if (paint_mode != 0)
        {
            this.TimeSinceMousePress = Time.time;
        }
        if (!this.deriv_info.ReproductionMode)
        {
            if (InputMT.GetMouseButtonDown(0) || InputMT.GetMouseButtonDown(1))
            {
                var gui = MonoBehaviourSingleton<SpriteGUIController>.Instance;
                if (gui != null)
                {
                    startedOnWidget = gui.WidgetUnderMouse != null;
                }
            }
            // startedOnWidget persists until the next button press, so the whole stroke stays
            // suppressed.
            if (startedOnWidget)
            {
                paint_mode = 0;
            }
        }
        // The brush is first sized for the tool's mode so sound and brush state stay current even
        // when nothing is pressed.
        painter.EraserMode = cas.MarkerIsEraser;
        UpdateBrush();
        painter.PaintMode = cas.PaintMode;
        stroke_length = 0;
        if (paint_mode != 0)
        {
            // During a stroke, the eraser mode comes from the sign of paint_mode rather than the
            // tool setting.
            painter.EraserMode = paint_mode < 0;
            UpdateBrush();
            int bake = 0;
            if (FadeAlpha == 1)
            {
                painter.Begin();
                float acc = 1.0f / FinalSpatialResolution;
                bool ignore_tau = this.deriv_info.ReproductionMode;
                trajectory_smoother.NewPoint(pos, acc, Paint, ignore_tau);
                bake = painter.End();
            }
            // Painting that changed texels makes the last completeness result stale; outside
            // nonstop mode the job is dropped and restarted after release.
            if (bake > 0 && !cas.NonstopCompletenessCalculations)
            {
                StopProcessingThread();
                CompletenessIsCalculated = false;
            }
        }
        else
        {
            // previous_data marks an active stroke; clearing it makes the next press start a new
            // one with a first point.
            if (trajectory_smoother.previous_data)
            {
                if (!HasTemplate)
                {
                    SaveUserPainting();
                }
                trajectory_smoother.previous_data = false;
            }
            // Does nothing when a job is already queued or for drawables that
            // StartProcessingThread rejects.
            StartProcessingThread();
        }
        UpdatePaintSound();
    }
    
    /// <summary>
    /// stroke_length is reset in each PaintNow and grows only inside Paint, so the sound receives
    /// this frame's movement inside the mask.
    /// </summary>
    void UpdatePaintSound()
    {
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        var brush_preset = cas.ActiveBrushPreset(painter.EraserMode);
        brush_preset.UpdateSound(painter.EraserMode, stroke_length);
    }
    
    float interval_scale = 1;
    
    /// <summary>
    /// Sets the active brush collection's diameter and colour. Free painting divides the scale by
    /// the resolution; template painting multiplies it by the contour radius and the smaller pixmap
    /// side. Example: MarkerScale 0.5, AverageRadius 0.02 and an 800x600 pixmap give r = 6 and
    /// diameter 12.
    /// </summary>
    void UpdateBrush()
    {
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        float acc = FinalSpatialResolution;
        float r = painter.EraserMode ? cas.EraserScale : cas.MarkerScale;
        if (IgnoreContourRadius || !HasTemplate)
        {
            r /= acc;
        }
        else if (HasTemplate)
        {
            r *= this.deriv_info.Metadata.AverageRadius;
            // Reading PaintingPixmap here creates the pixmap if needed.
            r *= PaintingPixmap.size.min;
        }
        float diameter = r * 2;
        // The eraser paints white.
        Color32 color = painter.EraserMode ? (Color32)Color.white : cas.MarkerColor;
        // Pen pressure and altitude, the latter divided by pi/2 so an upright pen gives 1, are
        // mapped through curves that scale diameter, alpha and stamp interval; the interval only
        // shrinks, as 1/ki when ki > 1.
        if (Input.touchPressureSupported)
        {
            float pr = InputMT.touchPressure;
            float pa = InputMT.touchAltitude / (Mathf.PI * 0.5f);
            float kr = cas.PenPressureRadius.Evaluate(pr) * cas.PenAngleRadius.Evaluate(pa);
            float ko = cas.PenPressureOpacity.Evaluate(pr) * cas.PenAngleOpacity.Evaluate(pa);
            float ki = cas.PenPressureInterval.Evaluate(pr) * cas.PenAngleInterval.Evaluate(pa);
            diameter *= kr;
            color.a = (byte)Mathf.Clamp(color.a * ko, 0, 255);
            interval_scale = ki > 1 ? 1/ki : 1;
        }
        var brush_preset = cas.ActiveBrushPreset(painter.EraserMode);
        var collection = brush_preset.GetBrushCollection(this);
        collection.Update(diameter * brush_preset.scale, color);
    }

    Vector2 last_paint_pos;
    float paint_length;
    /// <summary>
    /// Callback for each integer canvas point from the smoother. The first point resets the spacing
    /// and stamps the current brush. Later points stamp only once the travelled distance reaches
    /// the interval and then advance to the next brush; other points set painter.Brush to null
    /// before painter.Paint.
    /// </summary>
    void Paint(Vector2i p, bool first_point)
    {
        int x = p.x;
        int y = p.y;
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        var brush_preset = cas.ActiveBrushPreset(painter.EraserMode);
        var collection = brush_preset.GetBrushCollection(this);
        var brush = collection.current_brush;

        if (first_point)
        {
            paint_length = 0;
            painter.Brush = brush;
        }
        else
        {
            Vector2 movement = (Vector2)p - last_paint_pos;
            bool stroke_running = true;
            // Movement counts toward the sound length only where the baked mask's green channel is
            // nonzero at this point.
            if (BakedMaskPixmap != null)
            {
                stroke_running = BakedMaskPixmap.Get(x, y, Color.clear).g != 0;
            }
            if (stroke_running)
            {
                stroke_length += movement.magnitude;
            }
            paint_length += movement.magnitude;
            // Example: interval 0.25, brush size 12 and scale 1 stamp every 3 canvas units.
            float d = brush_preset.interval * brush.BrushSize * interval_scale;
            if (paint_length >= d)
            {
                paint_length = 0;
                int last = collection.current_id;
                int df = 1;
                int n = collection.brushes.Length;
                if (brush_preset.random)
                {
                    // The int form of Random.Range excludes its upper bound, so with four brushes
                    // the step is 1 or 2.
                    df = UnityEngine.Random.Range(1, n - 1);
                }
                collection.current_id = (last + df) % n;
                painter.Brush = collection.current_brush;
            }
            else
            {
                painter.Brush = null;
            }
        }
        last_paint_pos = p;
        painter.Paint(x, y);
    }
    
    /// <summary>
    /// AllowedTiles is filled by baking and handed to a new painter; NonemptyTiles lists tiles with
    /// painted texels, comes from loading or the job, seeds the painter from the pixmap, and is
    /// saved.
    /// </summary>
    Dictionary<Vector2i, bool> AllowedTiles;
    Dictionary<Vector2i, bool> NonemptyTiles;

    /// <summary>
    /// Paints every reference point as one marker stroke, scaled from reference-map to pixmap
    /// coordinates, then restarts the completeness job. Example: a 100x100 map and a 400x300 pixmap
    /// give sx 4 and sy 3, so point (10, 20) with offset (1, 1) becomes (41, 61).
    /// </summary>
    public void AutoWin()
    {
        if (!HasTemplate)
        {
            return;
        }
        var ref_map = deriv_info.Metadata.RefMap;
        float sx = (float)PaintingPixmap.w / (float)ref_map.w;
        float sy = (float)PaintingPixmap.h / (float)ref_map.h;
        int pm = 1;
        painter.EraserMode = pm < 0;
        UpdateBrush();
        bool first_point = true;
        painter.Begin();
        foreach (var cp in deriv_info.Metadata.Points)
        {
            float x = cp.x * sx + this.canvas_offset.x;
            float y = cp.y * sy + this.canvas_offset.y;
            Paint((Vector2i)new Vector2(x, y), first_point);
            first_point = false;
        }
        painter.End();
        StopProcessingThread();
        CompletenessIsCalculated = false;
        StartProcessingThread();
    }
    
    Vector2i _PaintingTextureSize;
    /// <summary>
    /// An existing texture decides the size; otherwise it is computed once from the screen
    /// projection at the final resolution.
    /// </summary>
    Vector2i PaintingTextureSize
    {
        get
        {
            if (PaintingTexture != null)
            {
                return new Vector2i(PaintingTexture.width, PaintingTexture.height);
            }
            if (_PaintingTextureSize.max <= 0)
            {
                int size_x, size_y; float scl_x, scl_y;
                CalcRequiredTextureSize(out size_x, out size_y, out scl_x, out scl_y, FinalSpatialResolution);
                var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
                // The override gives the longer side the override value and scales the shorter
                // one. Example: 1024 with scl 800x400 gives k = 2, so size_x = 1024 and size_y =
                // 512.
                if (cas.DrawableResolutionOverride > 0)
                {
                    float k = scl_x / scl_y;
                    size_x = (int)(cas.DrawableResolutionOverride * Mathf.Min(1, k));
                    size_y = (int)(cas.DrawableResolutionOverride * Mathf.Min(1, 1/k));
                }
                _PaintingTextureSize = new Vector2i(size_x, size_y);
            }
            return _PaintingTextureSize;
        }
    }
    /// <summary>
    /// Clears the cache and reruns the getter; an existing PaintingTexture still takes precedence.
    /// </summary>
    void RecalculatePaintingTextureSize()
    {
        _PaintingTextureSize = new Vector2i(0, 0);
        _PaintingTextureSize = PaintingTextureSize;
    }
    
    public Texture2D PaintingTexture { get; set; }
    
    int _TileSize;
    
    /// <summary>
    /// Taken from settings on first use, or overwritten by a loaded file; it stays 0 while no
    /// settings exist.
    /// </summary>
    int TileSize
    {
        get
        {
            if (_TileSize <= 0)
            {
                var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
                if (cas != null)
                {
                    _TileSize = cas.TileSize;
                }
            }
            return _TileSize;
        }
    }

    Material _PaintingMaterial;
    Shader PaintingShader;
    Shader FillingShader;
    /// <summary>
    /// Reproduction mode copies the template material. Otherwise it is built from the
    /// filling-and-drawing material with the template texture, the painting texture and both alphas
    /// at 0. PaintingShader and FillingShader are captured for ApplyFadeAlpha's switching, and a
    /// possible bake replaces the main texture with the baked mask.
    /// </summary>
    Material PaintingMaterial
    {
        get
        {
            if (_PaintingMaterial == null)
            {
                if (deriv_info.ReproductionMode)
                {
                    _PaintingMaterial = RuntimeAssets.MarkGC(new Material(deriv_info.DstMat), true);
                    this.UpdatePaintingTexture();
                }
                else
                {
                    var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
                    _PaintingMaterial = RuntimeAssets.MarkGC(new Material(cas.FillingAndDrawingMaterial), true);
                    _PaintingMaterial.mainTexture = deriv_info.DstMat.mainTexture;
                    _PaintingMaterial.SetTexture("_PaintingTex", PaintingTexture);
                    _PaintingMaterial.SetFloat("_FillingAlpha", 0);
                    _PaintingMaterial.SetFloat("_PaintingAlpha", 0);
                    deriv_info.SetVectorKeyword(_PaintingMaterial);
                    if (BakeIsPossible)
                    {
                        // Reading BakedMaskTexture runs the bake, which needs PaintingTextureSize.
                        _PaintingMaterial.mainTexture = BakedMaskTexture;
                        ContourDerivativeInfo.SetVectorKeyword(_PaintingMaterial, false);
                    }
                    PaintingShader = _PaintingMaterial.shader;
                    FillingShader = Shader.Find("Custom/FillingShader");
                }
            }
            return _PaintingMaterial;
        }
    }
    
    Pixmap<Color32> _PaintingPixmap;
    /// <summary>
    /// Built from an existing texture or as transparent white at PaintingTextureSize, then uploaded
    /// through UpdatePaintingTexture, which creates the texture when none exists.
    /// </summary>
    Pixmap<Color32> PaintingPixmap
    {
        get
        {
            if (_PaintingPixmap == null)
            {
                if (PaintingTexture != null)
                {
                    _PaintingPixmap = (Pixmap<Color32>)PaintingTexture;
                }
                else
                {
                    var sz = PaintingTextureSize;
                    _PaintingPixmap = new Pixmap<Color32>(sz.x, sz.y, Color.white.SetA(0));
                }
                UpdatePaintingTexture();
            }
            return _PaintingPixmap;
        }
    }
    /// <summary>
    /// Offset of canvas coordinates against pixmap texels: subtracted when tiles map onto the
    /// pixmap and added in AutoWin.
    /// </summary>
    Vector2 canvas_offset = Vector2.one;
    GameObject _canvas_coodrsys;
    /// <summary>
    /// Child whose local units are texels: scale = rect size / texture size and origin = rect.min +
    /// scale * (0.5 - offset). Example: rect min (-5, -5), size 10x10 and a 100x100 texture give
    /// scale 0.1 and origin (-5.05, -5.05), so canvas coordinate 1 lands on the first texel's
    /// centre at -4.95.
    /// </summary>
    GameObject canvas_coodrsys
    {
        get
        {
            if (_canvas_coodrsys == null)
            {
                Vector2 scale;
                Rect r = DrawingZoneFullRect;
                scale = r.size.Div(PaintingTextureSize);
                Vector2 d = scale.Mul(Vector2.one*0.5f - this.canvas_offset);
                Vector2 move = r.min + d;
                _canvas_coodrsys = new GameObject("CanvasCoordSystem");
                Transform tfm = _canvas_coodrsys.transform;
                tfm.parent = this.transform;
                tfm.localRotation = Quaternion.identity;
                tfm.localPosition = move.To3D();
                tfm.localScale = scale.To3D(1);
            }
            return _canvas_coodrsys;
        }
        // Only null is accepted: it destroys the object and clears the field, and a non-null value
        // is ignored. The painter, zone material and zone setters follow the same rule.
        set
        {
            if (value == _canvas_coodrsys)
            {
                return;
            }
            if (value != null)
            {
                return;
            }
            Destroy(_canvas_coodrsys);
            _canvas_coodrsys = null;
        }
    }
    
    CanvasPainter_CPU _painter;
    /// <summary>
    /// Builds the CPU painter under the canvas coordinate system. Free and reproduction painting
    /// use the default canvas material. Template painting uses the masked shader with _OffsetSize
    /// taken from the rect corners converted through InverseTransformPoint with
    /// DrawingZone.transform, which also creates the zone overlay. A pixmap that already exists
    /// seeds the tiles listed in NonemptyTiles.
    /// </summary>
    CanvasPainter_CPU painter
    {
        get
        {
            if (_painter == null)
            {
                _painter = new CanvasPainter_CPU();
                _painter.AllowedTiles = this.AllowedTiles;
                _painter.BackgroundColor = Color.white;
                _painter.TileSize = this.TileSize;
                _painter.Parent = this.canvas_coodrsys.transform;
                if (!HasTemplate || deriv_info.ReproductionMode)
                {
                    _painter.CanvasMaterial = RuntimeAssets.MarkGC(CanvasPainter.DefaultCanvasMaterial(), true);
                    _painter.CanvasMaterial.renderQueue = RenderQueue_Painter;
                }
                else
                {
                    _painter.CanvasMaterial = RuntimeAssets.MarkGC(new Material(Shader.Find("Painter/CanvasMaskedShader")), true);
                    _painter.CanvasMaterial.renderQueue = RenderQueue_Painter;
                    var trans = this.canvas_coodrsys.transform;
                    var r = this.DrawingZoneFullRect;
                    Vector3 min = trans.InverseTransformPoint(r.min.To3D(), DrawingZone.transform);
                    Vector3 max = trans.InverseTransformPoint(r.max.To3D(), DrawingZone.transform);
                    Vector3 translation = min;
                    Vector3 scale = max - min;
                    _painter.CanvasMaterial.SetVector("_OffsetSize", new Vector4(translation.x, translation.y, scale.x, scale.y));
                    _painter.CanvasMaterial.SetTexture("_MaskTex", DrawingZoneMaterial.mainTexture);
                    deriv_info.SetVectorKeyword(_painter.CanvasMaterial);
                    if (BakeIsPossible)
                    {
                        // A bake swaps the mask for the baked mask texture and switches the vector
                        // keyword off.
                        _painter.CanvasMaterial.SetTexture("_MaskTex", BakedMaskTexture);
                        ContourDerivativeInfo.SetVectorKeyword(_painter.CanvasMaterial, false);
                    }
                }
                if (HasTemplate && _PaintingPixmap != null)
                {
                    _painter.Begin();
                    _painter.InitFromPixmap(_PaintingPixmap, (int)this.canvas_offset.x, (int)this.canvas_offset.y, NonemptyTiles);
                    _painter.End();
                }
            }
            return _painter;
        }
        set
        {
            if (value == _painter)
            {
                return;
            }
            if (value != null)
            {
                return;
            }
            _painter.Dispose();
            _painter = null;
        }
    }
    
    Material _DrawingZoneMaterial;
    /// <summary>
    /// A copy of ZoneMaterial with the template texture and the zone queue; after a bake it uses an
    /// unlit tinted shader showing the baked zone texture, keeping that queue.
    /// </summary>
    Material DrawingZoneMaterial
    {
        get
        {
            if (_DrawingZoneMaterial == null)
            {
                var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
                _DrawingZoneMaterial = RuntimeAssets.MarkGC(new Material(this.ZoneMaterial), true);
                _DrawingZoneMaterial.mainTexture = deriv_info.DstMat.mainTexture;
                _DrawingZoneMaterial.renderQueue = RenderQueue_DrawingZone;
                deriv_info.SetVectorKeyword(_DrawingZoneMaterial);
                if (BakeIsPossible)
                {
                    SetShaderKeepQueue(_DrawingZoneMaterial, Shader.Find("Unlit/TintedTextureShader"));
                    _DrawingZoneMaterial.mainTexture = BakedZoneTexture;
                }
            }
            return _DrawingZoneMaterial;
        }
        set
        {
            if (value == _DrawingZoneMaterial)
            {
                return;
            }
            if (value != null)
            {
                return;
            }
            Destroy(_DrawingZoneMaterial);
            _DrawingZoneMaterial = null;
        }
    }
    
    GameObject _DrawingZone;
    /// <summary>
    /// The zone draws at queue 5000 and painter tiles at 5001, so strokes render after the zone.
    /// </summary>
    public const int RenderQueue_DrawingZone = 5000;
    public const int RenderQueue_Painter = 5001;
    /// <summary>
    /// A child copy of this mesh and renderer with a box collider fitted to the mesh bounds, drawn
    /// with the zone material and hidden in reproduction mode.
    /// </summary>
    GameObject DrawingZone
    {
        get
        {
            if (_DrawingZone == null)
            {
                _DrawingZone = new GameObject("<DrawingZone>");
                _DrawingZone.transform.ResetToParent(this.transform);
                this.gameObject.CloneMeshAndRenderer(_DrawingZone);
                var bounds = _DrawingZone.GetMesh().CalculateBounds();
                BoxCollider col = _DrawingZone.AddComponent<BoxCollider>();
                col.center = bounds.center;
                col.size = bounds.size;
                _DrawingZone.GetComponent<Renderer>().sharedMaterial = DrawingZoneMaterial;
                if (deriv_info.ReproductionMode)
                {
                    _DrawingZone.GetComponent<Renderer>().enabled = false;
                }
            }
            return _DrawingZone;
        }
        set
        {
            if (value == _DrawingZone)
            {
                return;
            }
            if (value != null)
            {
                return;
            }
            Destroy(_DrawingZone);
            _DrawingZone = null;
        }
    }
    
    bool BakeIsPossible
    {
        get
        {
            var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
            if (cas == null) return false;
            if (deriv_info.UseSource) return false;
            return deriv_info.GenerateDistanceFields && cas.BakeDistanceFields;
        }
    }
    
    Texture2D _BakedMaskTexture;
    /// <summary>
    /// Both baked textures come from one bake, so reading either one builds both.
    /// </summary>
    Texture2D BakedMaskTexture
    {
        get
        {
            if (_BakedMaskTexture == null)
            {
                BakeTextures();
            }
            return _BakedMaskTexture;
        }
    }

    Texture2D _BakedZoneTexture;
    Texture2D BakedZoneTexture
    {
        get
        {
            if (_BakedZoneTexture == null)
            {
                BakeTextures();
            }
            return _BakedZoneTexture;
        }
    }
    /// <summary>
    /// Bakes at the current painting size, reads the mask's texel count, then fully resets the
    /// drawable.
    /// </summary>
    public int BakingPerformanceTest()
    {
        BakeTextures();
        int tex_area = BakedMaskPixmap.count;
        ResetDrawable();
        return tex_area;
    }
    Pixmap<Color32> BakedMaskPixmap;
    
    /// <summary>
    /// Skips work when both textures already exist.
    /// </summary>
    void BakeTextures()
    {
        if (_BakedMaskTexture != null && _BakedZoneTexture != null)
        {
            return;
        }
        BakeTextures
        (
            name, PaintingTextureSize,
            deriv_info.DstMat.mainTexture, deriv_info.MaskDFSize,
            ZoneMaterial,
            ref this.BakedMaskPixmap,
            ref this.AllowedTiles,
            ref this._BakedMaskTexture,
            ref this._BakedZoneTexture
        );
    }
    
    /// <summary>
    /// Resamples the derivative texture to the painting size and thresholds each channel into a
    /// short linear ramp. The result is the mask pixmap, with AllowedTiles listing every tile. A
    /// zone colour image is then composed from four material colours, and both images are uploaded
    /// as non-readable textures.
    /// </summary>
    public static void BakeTextures
    (
        string name,
        Vector2i tex_size,
        Texture deriv_tex, Vector2 MaskDFSize,
        Material ZoneMaterial,
        ref Pixmap<Color32> BakedMaskPixmap,
        ref Dictionary<Vector2i, bool> AllowedTiles,
        ref Texture2D _BakedMaskTexture,
        ref Texture2D _BakedZoneTexture
    )
    {
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        if (cas == null)
        {
            return;
        }

        float t;
        string log = "BAKE " + name + ": ";
        string type = string.Empty;

        if (!ZoneMaterial)
        {
            ZoneMaterial = cas.DrawingZoneMaterial;
        }
        type = "32";
        // _ColorR and _ColorG act as foreground colours for the R and G channels; _ColorB and
        // _ColorA act as background colours for the B and A channels.
        Color32 cf0 = ZoneMaterial.GetColor("_ColorR");
        Color32 cf1 = ZoneMaterial.GetColor("_ColorG");
        Color32 cb0 = ZoneMaterial.GetColor("_ColorB");
        Color32 cb1 = ZoneMaterial.GetColor("_ColorA");
        int mf00 = cf0.r;
        int mf01 = cf0.g;
        int mf02 = cf0.b;
        int mf03 = cf0.a;
        int mf10 = cf1.r;
        int mf11 = cf1.g;
        int mf12 = cf1.b;
        int mf13 = cf1.a;
        int mb20 = cb0.r;
        int mb21 = cb0.g;
        int mb22 = cb0.b;
        int mb23 = cb0.a;
        int mb30 = cb1.r;
        int mb31 = cb1.g;
        int mb32 = cb1.b;
        int mb33 = cb1.a;
        // A colour with zero alpha gives mask 0, which later zeroes its channel for composition;
        // any other gives -1, all bits set, which keeps it.
        int fan0 = mf03 <= 0 ? 0 : -1;
        int fan1 = mf13 <= 0 ? 0 : -1;
        int bgn2 = mb23 <= 0 ? 0 : -1;
        int bgn3 = mb33 <= 0 ? 0 : -1;

        int size_x = tex_size.x;
        int size_y = tex_size.y;
        BakedMaskPixmap = new Pixmap<Color32>(size_x, size_y);
        Pixmap<Color32> BakedZonePixmap = new Pixmap<Color32>(size_x, size_y);
        {
            t = Time.realtimeSinceStartup;
            Pixmap<Color32> pm0 = (Pixmap<Color32>)deriv_tex;
            log += "Resize" + type + " " + size_x + "x" + size_y + " = " + (Time.realtimeSinceStartup - t) + "; ";
            int texels_per_tile = cas.TileSize - 1;
            // Tiles advance by TileSize - 1 texels. Example: size 300 and tile size 65 give 301 /
            // 64 + 1 = 5 tiles per axis.
            Pixmap<bool> tile_map = new Pixmap<bool>((size_x + 1) / texels_per_tile + 1, (size_y + 1) / texels_per_tile + 1);
            float thk = 0;
            // thk is twice the length of one 1/255 field step in texture units, the same measure
            // as _AA_Size; each cutoff is 0.5 moved by the settings offset times half that
            // thickness.
            Vector2 msk_scale = MaskDFSize.Div(tex_size);
            Vector2 sdf_px = 1.0f/255.0f * msk_scale;
            thk = sdf_px.magnitude * 2;
            float thi = 1 / thk;
            float shift = -thk * 0.5f;
            float fg_L = 0.5f + cas.BakeCutoffLevelOffset.x * shift;
            float fg_R = 0.5f + cas.BakeCutoffLevelOffset.y * shift;
            float bg_S = 0.5f + cas.BakeCutoffLevelOffset.z * shift;
            float bg_E = 0.5f + cas.BakeCutoffLevelOffset.w * shift;
            Pixmap<Color32> pm1 = pm0.Resampled(size_x, size_y, false);
            {
                t = Time.realtimeSinceStartup;
                Pixmap<Color32> src = pm1;
                int lo_L = (int)(fg_L * 255.0f);
                int lo_R = (int)(fg_R * 255.0f);
                int lo_S = (int)(bg_S * 255.0f);
                int lo_E = (int)(bg_E * 255.0f);
                // Example: MaskDFSize equal to the texture size gives thk 0.0111, thi 90.2 and a
                // gain of 90, so 255 / 90 = 2 and hi = lo + 1; with zero offsets lo = 127.
                int ramp_gain = Mathf.RoundToInt(thi);
                // The gain is clamped to 1 only for the divisions below, keeping them off zero
                // when thi rounds to 0.
                int safe_ramp_gain = Mathf.Max(ramp_gain, 1);
                int hi_L = lo_L + 255 / safe_ramp_gain - 1;
                int hi_R = lo_R + 255 / safe_ramp_gain - 1;
                int hi_S = lo_S + 255 / safe_ramp_gain - 1;
                int hi_E = lo_E + 255 / safe_ramp_gain - 1;
                Color32[] srcp = src.pixels;
                Color32[] dstp = BakedMaskPixmap.pixels;
                Color32[] zone_p = BakedZonePixmap.pixels;
                int n_px = src.count;
                for (int i = 0; i < n_px; i++)
                {
                    Color32 sample = srcp[i];
                    int r0 = sample.r;
                    int g1 = sample.g;
                    int a2 = sample.b;
                    int a3 = sample.a;
                    // Values up to lo map to 0, values up to hi rise by the gain, and higher
                    // values map to 255. Example: lo 127, hi 128, gain 90 map 127 to 0, 128 to 90
                    // and 129 to 255.
                    r0 = r0 <= lo_L ? 0 : r0 <= hi_L ? (r0 - lo_L) * ramp_gain : 255;
                    g1 = g1 <= lo_R ? 0 : g1 <= hi_R ? (g1 - lo_R) * ramp_gain : 255;
                    a2 = a2 <= lo_S ? 0 : a2 <= hi_S ? (a2 - lo_S) * ramp_gain : 255;
                    a3 = a3 <= lo_E ? 0 : a3 <= hi_E ? (a3 - lo_E) * ramp_gain : 255;
                    
                    // The mask pixmap keeps all four ramped channels because it is written before
                    // the zero-alpha masks are applied.
                    sample.r = (byte)r0;
                    sample.g = (byte)g1;
                    sample.b = (byte)a2;
                    sample.a = (byte)a3;
                    
                    r0 &= fan0;
                    g1 &= fan1;
                    a2 &= bgn2;
                    a3 &= bgn3;
                    
                    dstp[i] = sample;
                    
                    // Priority goes from the A channel, through the B channel, to foreground R and
                    // finally G. (x*w + y*(255 - w) + 255) >> 8 approximates dividing by 255.
                    // Example: 200 with weight 128 against 0 gives 25855 >> 8 = 100.
                    int af;
                    int r;
                    int g;
                    int b;
                    if (a3 == 255)
                    {
                        af = 255;
                        r = mb30;
                        g = mb31;
                        b = mb32;
                    }
                    else if (a3 != 0)
                    {
                        int ai4 = 255 - a3;
                        // The blended alpha mixes the second background's alpha with the B
                        // channel's ramped value.
                        af = (mb33 * a3 + a2 * ai4 + 255) >> 8;
                        r = (mb30 * a3 + mb20 * ai4 + 255) >> 8;
                        g = (mb31 * a3 + mb21 * ai4 + 255) >> 8;
                        b = (mb32 * a3 + mb22 * ai4 + 255) >> 8;
                        // A blend that is not yet opaque becomes the weight over the foreground
                        // colour of whichever of R and G is larger.
                        if (af != 255)
                        {
                            a2 = af;
                            ai4 = 255 - a2;
                            if (r0 >= g1)
                            {
                                af = (mf03 * ai4 + af * a2 + 255) >> 8;
                                r = (mf00 * ai4 + r * a2 + 255) >> 8;
                                g = (mf01 * ai4 + g * a2 + 255) >> 8;
                                b = (mf02 * ai4 + b * a2 + 255) >> 8;
                            }
                            else
                            {
                                af = (mf13 * ai4 + af * a2 + 255) >> 8;
                                r = (mf10 * ai4 + r * a2 + 255) >> 8;
                                g = (mf11 * ai4 + g * a2 + 255) >> 8;
                                b = (mf12 * ai4 + b * a2 + 255) >> 8;
                            }
                        }
                    }
                    else if (a2 == 255)
                    {
                        af = 255;
                        r = mb20;
                        g = mb21;
                        b = mb22;
                    }
                    else if (a2 != 0)
                    {
                        int ai4 = 255 - a2;
                        if (r0 >= g1)
                        {
                            af = (mf03 * ai4 + mb23 * a2 + 255) >> 8;
                            r = (mf00 * ai4 + mb20 * a2 + 255) >> 8;
                            g = (mf01 * ai4 + mb21 * a2 + 255) >> 8;
                            b = (mf02 * ai4 + mb22 * a2 + 255) >> 8;
                        }
                        else
                        {
                            af = (mf13 * ai4 + mb23 * a2 + 255) >> 8;
                            r = (mf10 * ai4 + mb20 * a2 + 255) >> 8;
                            g = (mf11 * ai4 + mb21 * a2 + 255) >> 8;
                            b = (mf12 * ai4 + mb22 * a2 + 255) >> 8;
                        }
                    }
                    else if (r0 != 0)
                    {
                        af = mf03;
                        r = mf00;
                        g = mf01;
                        b = mf02;
                    }
                    else
                    {
                        // Where only G remains, the second foreground's alpha is scaled by the G
                        // ramp value.
                        af = (mf13 * g1 + 255) >> 8;
                        r = mf10;
                        g = mf11;
                        b = mf12;
                    }

                    sample.r = (byte)r;
                    sample.g = (byte)g;
                    sample.b = (byte)b;
                    sample.a = (byte)af;
                    
                    zone_p[i] = sample;
                }
                log += "Zone" + type + " = " + (Time.realtimeSinceStartup - t) + "; ";
            }
            // Every cell is set, so AllowedTiles lists every tile in the grid.
            tile_map.Fill(true);

            AllowedTiles = new Dictionary<Vector2i, bool>();
            for (int ty = 0; ty < tile_map.h; ty++)
            {
                for (int tx = 0; tx < tile_map.w; tx++)
                {
                    if (tile_map[tx, ty])
                    {
                        AllowedTiles[new Vector2i(tx, ty)] = true; 
                    }
                }
            }
            
            t = Time.realtimeSinceStartup;
            // The mask pixmap is returned through the ref parameter, while the zone pixmap only
            // lives as its texture.
            _BakedMaskTexture = MakeBakedTex(BakedMaskPixmap, false, false);
            _BakedZoneTexture = MakeBakedTex(BakedZonePixmap, false, false);
            
            log += "TexturesUpload = " + (Time.realtimeSinceStartup - t) + "; ";
        }
    }
    
    /// <summary>
    /// Uploads RGBA32 pixels into a clamped texture using the settings' filter mode; readable false
    /// makes the texture non-readable after Apply.
    /// </summary>
    static Texture2D MakeBakedTex(Pixmap<Color32> pm, bool mipmap, bool readable)
    {
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        Texture2D tex = RuntimeAssets.MarkGC(new Texture2D(pm.w, pm.h, TextureFormat.RGBA32, mipmap), true);
        tex.SetPixels32(pm.pixels);
        tex.Apply(updateMipmaps: mipmap, makeNoLongerReadable: !readable);
        tex.filterMode = cas.PaintingFilterMode;
        tex.wrapMode = TextureWrapMode.Clamp;
        return tex;
    }
    static Texture2D MakeBakedTex(int w, int h, byte[] bytes, bool mipmap, bool readable)
    {
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        Texture2D tex = RuntimeAssets.MarkGC(new Texture2D(w, h, TextureFormat.RGBA32, mipmap), true);
        tex.LoadRawTextureData(bytes);
        tex.Apply(updateMipmaps: mipmap, makeNoLongerReadable: !readable);
        
        tex.filterMode = cas.PaintingFilterMode;
        tex.wrapMode = TextureWrapMode.Clamp;
        return tex;
    }
    
    /// <summary>
    /// Releases everything built lazily by assigning back each Dispose call's result, so the
    /// properties rebuild on next access. deriv_info is cleared only on request.
    /// </summary>
    public void Dispose(bool clear_deriv_info = false)
    {
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        if (cas != null)
        {
            cas.ClearBrushCollections(this);
        }
        if (clear_deriv_info)
        {
            deriv_info = null;
        }
        _trajectory_smoother = null;
        this.AllowedTiles = null;
        this.NonemptyTiles = null;
        PaintingShader = null;
        FillingShader = null;
        _PaintingMaterial = _PaintingMaterial.Dispose();
        if (_painter != null)
        {
            _painter.Dispose();
        }
        _painter = null;
        _canvas_coodrsys = _canvas_coodrsys.Dispose();
        _DrawingZoneMaterial = _DrawingZoneMaterial.Dispose();
        _DrawingZone = _DrawingZone.Dispose();
        LoadedUserTextureMaterial = LoadedUserTextureMaterial.Dispose();
        DebugTilesMaterial = DebugTilesMaterial.Dispose();
        BakedMaskPixmap = null;
        _BakedMaskTexture = _BakedMaskTexture.Dispose();
        _BakedZoneTexture = _BakedZoneTexture.Dispose();
        _PaintingPixmap = null;
        this.PaintingTexture = this.PaintingTexture.Dispose();
    }

    /// <summary>
    /// A lighter teardown for template drawables that are neither in reproduction mode nor showing
    /// saved data. It keeps PaintingTexture, the painting material and the baked mask texture, so
    /// the finished painting still renders.
    /// </summary>
    public void MakeUndrawable()
    {
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        if (cas != null)
        {
            cas.ClearBrushCollections(this);
        }
        DebugTilesMaterial = DebugTilesMaterial.Dispose();
        if (!HasTemplate || deriv_info.ReproductionMode) return;
        if (LoadedUserTextureMaterial != null) return;
        _trajectory_smoother = null;
        this.AllowedTiles = null;
        this.NonemptyTiles = null;
        PaintingShader = null;
        FillingShader = null;
        if (_painter != null)
        {
            _painter.Dispose();
        }
        _painter = null;
        _canvas_coodrsys = _canvas_coodrsys.Dispose();
        _DrawingZoneMaterial = _DrawingZoneMaterial.Dispose();
        _DrawingZone = _DrawingZone.Dispose();
        BakedMaskPixmap = null;
        _BakedZoneTexture = _BakedZoneTexture.Dispose();
        _PaintingPixmap = null;
    }
    
    /// <summary>
    /// Releases resources and restores the template material and every flag and counter to the
    /// start state; source mode is left untouched.
    /// </summary>
    public void ResetDrawable()
    {
        if (deriv_info.UseSource) return;
        Dispose(clear_deriv_info: false);
        this.GetComponent<Renderer>().sharedMaterial = deriv_info.DstMat;
        Completeness = 0;
        IsComplete = false;
        CompletenessIsCalculated = false;
        NextOnComplete = false;
        ContourWeight = 0;
        ContourCount = 0;
        // Assigning clear zeroes the sums and, with RecolorSubstituteFrames, turns substitute
        // siblings' RGB to black while keeping their alpha.
        this.AverageColor = Color.clear;
        this.FadeAlpha = 0;
        this.FadeDirection = 0;
        this.CameraSizeInitialized = false;
        IgnoreContourRadius = false;
        this.startedOnWidget = false;
        this.TimeSinceMousePress = 0;
        // Fading may have disabled the renderer, so it is re-enabled when drawing was on.
        if (_DrawingEnabled)
        {
            this.GetComponent<Renderer>().enabled = true;
        }
        _DrawingEnabled = false;
        WasLoadedFromSave = false;
        LoadUserDataAtStart = false;
        PaintingTexture = null;
        LoadedUserTextureMaterial = null;
        var updater = this.GetComponent<AntialiasUpdater>();
        if (updater != null)
        {
            Destroy(updater);
        }
    }

    /// <summary>
    /// Saves always go to the temporary folder and loads read the final one;
    /// TemporarySaves_MakeFinal moves files from the first to the second.
    /// </summary>
    const string SavePath_Temporary = "TemporaryTextures";
    const string SavePath_Final = "SavedTextures";

    /// <summary>
    /// Deletes every file below the temporary folder; directories are left in place.
    /// </summary>
    public static void TemporarySaves_Clear()
    {
        var path = Application.persistentDataPath + "/" + SavePath_Temporary;
        if (!Directory.Exists(path)) return;
        var files = Directory.GetFiles(path, "*", System.IO.SearchOption.AllDirectories);
        foreach (var file in files)
        {
            File.Delete(file);
        }
    }

    /// <summary>
    /// Moves each temporary file to the same relative path under the final folder, creating folders
    /// and replacing existing files. Example: ".../TemporaryTextures/a/b.painting" becomes
    /// ".../SavedTextures/a/b.painting".
    /// </summary>
    public static void TemporarySaves_MakeFinal()
    {
        var path = Application.persistentDataPath + "/" + SavePath_Temporary;
        if (!Directory.Exists(path)) return;
        var path_final = Application.persistentDataPath + "/" + SavePath_Final;
        var files = Directory.GetFiles(path, "*", System.IO.SearchOption.AllDirectories);
        foreach (var file in files)
        {
            string newfile = path_final + file.Substring(path.Length);
            string newdir = Path.GetDirectoryName(newfile);
            if (!Directory.Exists(newdir))
            {
                Directory.CreateDirectory(newdir);
            }
            if (File.Exists(newfile))
            {
                File.Delete(newfile);
            }
            File.Move(file, newfile);
        }
    }
    
    /// <summary>
    /// Templates save under their source path. Free drawables use "GlobalTiles/name" or
    /// "SrcPath_name". Example: superdir SavedTextures, SrcPath "img/a" and name "Z" give
    /// persistentDataPath/SavedTextures/img/a_Z.painting.
    /// </summary>
    string UserPaintingSavePath(string superdir)
    {
        string relative_path;
        if (HasTemplate)
        {
            relative_path = deriv_info.SrcPath;
        }
        else
        {
            relative_path = (SaveTilesGlobal ? "GlobalTiles/" : deriv_info.SrcPath + "_") + name;
        }
        relative_path = superdir + '/' + relative_path;
        return Application.persistentDataPath + '/' + relative_path + ".painting";
    }

    /// <summary>
    /// With a template, a painting exists once a texture exists; without one, any painter instance
    /// counts, even with no tiles.
    /// </summary>
    public bool UserPaintingExists
    {
        get
        {
            if (HasTemplate)
            {
                return PaintingTexture != null;
            }
            return _painter != null;
        }
    }
    
    public string PaintPath_Order;
    
    public bool PaintPath_HasOrder
    {
        get
        {
            return !string.IsNullOrEmpty(PaintPath_Order);
        }
    }
    
    /// <summary>
    /// Parses PaintPath_Order into signed 1-based path indices: digits accumulate, '-' flips the
    /// sign, '+' is skipped, and any other character ends a number. Zero or values above the path
    /// count are dropped. Example: "1,-3,12" with five paths yields 1 and -3, and "--2" yields 2.
    /// </summary>
    public IEnumerable<int> PaintPath_Indices()
    {
        var metadata = this.deriv_info.Metadata;
        if (metadata == null) yield break;
        var paint_paths = metadata.PaintPaths;
        if (paint_paths == null) yield break;
        if (paint_paths.Count == 0) yield break;
        int result = 0;
        int sign = 1;
        if (!string.IsNullOrEmpty(PaintPath_Order))
        {
            for (int i = 0; i < PaintPath_Order.Length; i++)
            {
                char c = PaintPath_Order[i];
                if (c == '-')
                {
                    sign = -sign;
                    continue;
                }

                if (c == '+')
                {
                    continue;
                }
                if (c >= '0' && c <= '9')
                {
                    result = result * 10 + (c - '0');
                }
                else
                {
                    if (result != 0 && result <= paint_paths.Count)
                    {
                        yield return result * sign;
                    }
                    sign = 1;
                    result = 0;
                }
            }
        }
        if (result != 0 && result <= paint_paths.Count)
        {
            yield return result * sign;
        }
    }

    /// <summary>
    /// Draws every path faintly, then the ordered paths at full strength, reversed where the index
    /// is negative.
    /// </summary>
    void DrawPaintPathGizmo()
    {
        var metadata = this.deriv_info.Metadata;
        if (metadata == null) return;
        var paint_paths = metadata.PaintPaths;
        if (paint_paths == null) return;
        if (paint_paths.Count == 0) return;
        var tfm = this.transform;
        var full_rect = DrawingZoneFullRect;
        var matrix = tfm.localToWorldMatrix;
        var c0 = Color.red.SetA(0.35f);
        var c1 = Color.green.SetA(0.35f);
        for (int j = 0; j < paint_paths.Count; j++)
        {
            var path = paint_paths[j];
            DrawPaintPathGizmo(full_rect, matrix, c0, c1, path);
        }
        c0 = Color.red;
        c1 = Color.green;
        foreach (var idx in PaintPath_Indices())
        {
            int j = Mathf.Abs(idx) - 1;
            int k = System.Math.Sign(idx);
            var path = paint_paths[j];
            DrawPaintPathGizmo(full_rect, matrix, c0, c1, path, k);
        }
    }

    /// <summary>
    /// Points are normalised to the rect (point * size + min) and drawn in the object's local space
    /// through Gizmos.matrix. Colour goes from c0 to c1 along the path at full saturation and
    /// value. A single-point path becomes a unit cube, and the previous gizmo matrix is restored.
    /// </summary>
    void DrawPaintPathGizmo(Rect r, Matrix4x4 m, Color c0, Color c1, PaintPath path, int point_direction = +1, int point_id_offset = 0)
    {
        var size = r.size;
        var min = r.min;
        int k = path.Points.Count;
        Vector3 prev = Vector3.zero;
        Matrix4x4 matrix_prev = Gizmos.matrix;
        Gizmos.matrix = m;
        for (int i = 0; i < k; i++)
        {
            float c = (i + 1f) / k;
            int idx = point_direction >= 0 ? i : k - 1 - i;
            var cp = path.Points[(point_id_offset + idx) % k];
            Vector3 scaled = Vector2.Scale(cp, size) + min;
            if (i != 0 || k == 1)
            {
                var hsv = (ColorHSV)Color.Lerp(c0, c1, c);
                hsv.s = 1;
                hsv.v = 1;
                Gizmos.color = (Color)hsv;
                if (k == 1)
                {
                    Gizmos.DrawCube(scaled, Vector3.one * 1f);
                    Gizmos.DrawWireCube(scaled, Vector3.one * 1f);
                }
                else
                {
                    Gizmos.DrawLine(prev, scaled);
                }
            }
            prev = scaled;
        }
        Gizmos.matrix = matrix_prev;
    }

    void OnDrawGizmosSelected()
    {
        DrawPaintPathGizmo();
    }

    /// <summary>
    /// Built on first use; NewPoint reloads tau from settings on every call anyway.
    /// </summary>
    TrajectorySmoother _trajectory_smoother;
    TrajectorySmoother trajectory_smoother
    {
        get
        {
            if (_trajectory_smoother == null)
            {
                var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
                _trajectory_smoother = new TrajectorySmoother(cas.MarkerTau);
            }
            return _trajectory_smoother;
        }
    }
    
    /// <summary>
    /// CameraSizeInitialized is cleared by ResetDrawable so the camera values are captured again;
    /// WasLoadedFromSave is set by a successful load.
    /// </summary>
    bool CameraSizeInitialized;
    bool WasLoadedFromSave;

    /// <summary>
    /// Reads the format written by SaveUserPainting. Template files hold tile size, the nonempty
    /// tile list, the pixel block, contour count and average colour. Free files hold the coordinate
    /// transform, tile size and each tile's pixels. Nothing is read in reproduction mode or when a
    /// painting already exists.
    /// </summary>
    void LoadUserPainting(bool makeNoLongerReadable = false)
    {
        if (deriv_info.ReproductionMode)
        {
            return;
        }
        if (UserPaintingExists)
        {
            return;
        }
        if (this.NonemptyTiles == null)
        {
            this.NonemptyTiles = new Dictionary<Vector2i, bool>();
        }
        string path = UserPaintingSavePath(SavePath_Final);
        if (File.Exists(path))
        {
            using FileStream fs = File.OpenRead(path);
            BinaryReader bin = new BinaryReader(fs);

            if (HasTemplate)
            {
                _TileSize = bin.ReadInt32();
                int n = bin.ReadInt32();
                int tx, ty;
                for (int i = 0; i < n; i++)
                {
                    tx = bin.ReadInt16();
                    ty = bin.ReadInt16();
                    NonemptyTiles[new Vector2i(tx, ty)] = true;
                }


                int w = bin.ReadInt16();
                int h = bin.ReadInt16();
                int format = bin.ReadInt32();
                byte[] bytes;
                TextureFormat tf;
                // The marker 0x4444 means RGBA4444 at 2 bytes per texel; any other value is read
                // as RGBA32 at 4 bytes.
                if (format == 0x4444)
                {
                    tf = TextureFormat.RGBA4444;
                    bytes = bin.ReadBytes(w * h * 2);
                }
                else
                {
                    tf = TextureFormat.RGBA32;
                    bytes = bin.ReadBytes(w * h * 4);
                }

                // The readable path builds the pixmap and uploads it, so a downscaled save makes
                // the texture, and through it PaintingTextureSize, take the saved size. The
                // non-readable path only creates a GPU texture for display.
                if (!makeNoLongerReadable)
                {
                    _PaintingPixmap = new Pixmap<Color32>(w, h);
                    _PaintingPixmap.FromBytes(bytes, tf);
                    this.UpdatePaintingTexture();
                }
                else
                {
                    Texture2D tex = RuntimeAssets.MarkGC(new Texture2D(w, h, tf, false), true);
                    tex.LoadRawTextureData(bytes);
                    tex.Apply(updateMipmaps: false, makeNoLongerReadable: true);
                    tex.wrapMode = TextureWrapMode.Clamp;
                    PaintingTexture = tex;
                }
                
                ContourCount = bin.ReadInt32();
                // Goes through the AverageColor setter, so substitute siblings are tinted too.
                AverageColor = ColorExt.FromRGBA(bin.ReadInt32());
            }
            else
            {
                // The coordinate system is created from the file before painter is read, so the
                // new painter parents its tiles to it.
                _canvas_coodrsys = new GameObject("CanvasCoordSystem");
                Transform tfm = _canvas_coodrsys.transform;
                tfm.parent = this.transform;
                tfm.localRotation = Quaternion.identity;
                tfm.localPosition = new Vector3(bin.ReadSingle(), bin.ReadSingle(), bin.ReadSingle());
                tfm.localScale    = new Vector3(bin.ReadSingle(), bin.ReadSingle(), bin.ReadSingle());
                
                _TileSize = bin.ReadInt32();
                
                painter.Begin();
                int n = bin.ReadInt32();
                for (int i = 0; i < n; i++)
                {
                    int tx = bin.ReadInt16();
                    int ty = bin.ReadInt16();
                    int w = bin.ReadInt16();
                    int h = bin.ReadInt16();
                    // Free-painting tiles are always saved as 32-bit, so the marker is read and
                    // the bytes are taken as RGBA32.
                    uint format = (uint)bin.ReadInt32();
                    byte[] pm_bytes = bin.ReadBytes(w * h * 4);
                    painter.TileAction(tx, ty, (tile) =>
                    {
                        tile.pixmap.FromBytes(pm_bytes, 0, TextureFormat.RGBA32);
                    });
                }
                
                painter.End();
            }
            fs.Close();
            WasLoadedFromSave = true;
        }
    }

    /// <summary>
    /// Writes the current painting to the temporary folder in the layout LoadUserPainting reads;
    /// nothing is written in reproduction mode or before a painting exists.
    /// </summary>
    void SaveUserPainting()
    {
        if (deriv_info.ReproductionMode)
        {
            return;
        }
        if (!UserPaintingExists)
        {
            return;
        }
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        string path = UserPaintingSavePath(SavePath_Temporary);
        
        string folder = Path.GetDirectoryName(path);
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        
        FileStream fs = File.OpenWrite(path);
        BinaryWriter bin = new BinaryWriter(fs);
        
        if (HasTemplate)
        {
            bin.Write(TileSize);
            bin.Write(NonemptyTiles.Count);
            foreach (var kv in NonemptyTiles)
            {
                bin.Write((short)kv.Key.x);
                bin.Write((short)kv.Key.y);
            }
            {
                // Downscale factor capped at 1. Example: SaveScale 1, settings SaveScale 0.5 and
                // resolution 1 save at half size.
                float rs = Mathf.Min(SaveScale * cas.SaveScale * this.FinalSpatialResolution, 1);
                // With a baked mask, the zone's _ColorR fill is blended under the paint wherever
                // the mask's R is nonzero. Example: paint (255, 0, 0) at alpha 128 over a white
                // fill with s = 255 gives sa 32640, mf 32385, a 65025, and an output of (255, 127,
                // 127) at alpha 255.
                if (BakedMaskPixmap != null)
                {
                    var pc = PaintingPixmap.pixels;
                    var mp = BakedMaskPixmap.pixels;
                    int n = PaintingPixmap.count;
                    Pixmap<Color32> pm = new Pixmap<Color32>(PaintingPixmap.w, PaintingPixmap.h);
                    var otp = pm.pixels;
                    Color32 cf = ZoneMaterial.GetColor("_ColorR");
                    bool draw_mask = FillingAlphaMax > 0;
                    for (int i = 0; i < n; i++)
                    {
                        var px = pc[i];
                        int s = mp[i].r;
                        int a = px.a;
                        if (draw_mask && s != 0)
                        {
                            int sa = 255 * a;
                            int mf = (int)(s * FillingAlphaMax) * (255 - a);
                            a = sa + mf;
                            if (a == 0)
                            {
                                otp[i] = px;
                                continue;
                            }
                            px.r = (byte)((px.r * sa + cf.r * mf) / a);
                            px.g = (byte)((px.g * sa + cf.g * mf) / a);
                            px.b = (byte)((px.b * sa + cf.b * mf) / a);
                            px.a = (byte)(a/255);
                        }
                        otp[i] = px;
                    }
                    WritePixmap(bin, pm, rs, cas.SaveHalfDepth, cas.SaveDither, path);
                }
                else
                {
                    WritePixmap(bin, PaintingPixmap, rs, cas.SaveHalfDepth, cas.SaveDither, path);
                }
                bin.Write(ContourCount);
                bin.Write(ColorExt.ToRGBA(AverageColor));
            }
        }
        else
        {
            // Free painting writes the coordinate transform and every tile, each at full scale and
            // 32-bit depth.
            Transform tfm = _canvas_coodrsys.transform;
            bin.Write(tfm.localPosition.x);
            bin.Write(tfm.localPosition.y);
            bin.Write(tfm.localPosition.z);
            bin.Write(tfm.localScale.x);
            bin.Write(tfm.localScale.y);
            bin.Write(tfm.localScale.z);
            bin.Write(TileSize);
            bin.Write(painter.Tiles.Count);
            foreach (var kv in painter.Tiles)
            {
                bin.Write((short)kv.Key.x);
                bin.Write((short)kv.Key.y);
                var tile = kv.Value;
            
                WritePixmap(bin, tile.pixmap, 1, false, false, path);
            }
        }
        fs.Close();
    }

    const bool use_high_compression = false;
    
    /// <summary>
    /// Writes width and height as int16, a format marker and the pixel bytes. A scale below 1
    /// resamples first with rounding up, so 301 at 0.5 becomes 151. The half-depth path works on a
    /// copy when not resampled, so dithering leaves the caller's pixmap unchanged.
    /// </summary>
    void WritePixmap
    (
        BinaryWriter bin_stream,
        Pixmap<Color32> pm, float scale, bool half_depth,
        bool dither,
        string path
    )
    {
        if (scale < 1f)
        {
            pm = pm.Resampled(Mathf.CeilToInt(pm.w*scale), Mathf.CeilToInt(pm.h*scale), false);
        }
        bin_stream.Write((short)pm.w);
        bin_stream.Write((short)pm.h);
        if (!half_depth)
        {
            bin_stream.Write(0x8888);
            bin_stream.Write(pm.ToBytes((byte[])null, 0, TextureFormat.RGBA32));
        }
        else
        {
            bin_stream.Write(0x4444);
            if (scale >= 1)
            {
                pm = pm.Copy();
            }
            if (dither)
            {
                pm.FloydSteinberg(Color32Palette.RGBA4444);
            }
            bin_stream.Write(pm.ToBytes(TextureFormat.RGBA4444));
        }
    }

    /// <summary>
    /// Inputs and results for one completeness job. enabled lets the main thread cancel and done
    /// signals a finished result, both volatile because they cross threads.
    /// </summary>
    class ProcessingState
    {
        public volatile bool enabled;
        public volatile bool done;
        public List<CanvasPainter.TextureTile> tiles;
        public int tile_size;
        public int dst_w;
        public int dst_h;
        public Color32[] dst_pixels;
        public Color32[] msk_pixels;
        public int ref_w;
        public int ref_h;
        public int[] ref_pixels;
        public long sumRA, sumGA, sumBA, sumA;
        public int ref_count;
        public byte ref_threshold;
        public Dictionary<Vector2i, bool> NonemptyTiles;
    }
    
    ProcessingState processingState;
    
    /// <summary>
    /// Queues at most one job, only for template, non-reproduction drawables with a reference map.
    /// It snapshots the tile list and passes the pixmap, mask and reference arrays. Example: an
    /// alpha threshold of 0.5 gives 128.
    /// </summary>
    void StartProcessingThread()
    {
        if (!HasTemplate) return;
        if (this.deriv_info.ReproductionMode) return;
        if (this.deriv_info.Metadata == null) return;
        if (this.deriv_info.Metadata.RefMap == null) return;
        if (processingState != null) return;
        var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        processingState = new ProcessingState();
        processingState.enabled = true;
        processingState.done = false;
        processingState.tiles = new List<CanvasPainter.TextureTile>(painter.Tiles.Values);
        processingState.tile_size = painter.TileSize;
        processingState.dst_w = PaintingPixmap.w;
        processingState.dst_h = PaintingPixmap.h;
        processingState.dst_pixels = PaintingPixmap.pixels;
        processingState.msk_pixels = BakedMaskPixmap == null ? null : BakedMaskPixmap.pixels;
        var rm = deriv_info.Metadata.RefMap;
        processingState.ref_w = rm.w;
        processingState.ref_h = rm.h;
        processingState.ref_pixels = rm.pixels;
        processingState.ref_threshold = (byte)Mathf.RoundToInt(Mathf.Clamp01(cas.CompletenessAlphaThreshold) * 255);
        System.Threading.ThreadPool.QueueUserWorkItem(ProcessingThread_MainLoop, processingState);
    }
    
    /// <summary>
    /// The worker keeps running until its next enabled check; a newer job replaces the reference,
    /// so a dropped result is never read.
    /// </summary>
    void StopProcessingThread()
    {
        if (processingState == null) return;
        processingState.enabled = false;
        processingState = null;
    }
    
    /// <summary>
    /// For each tile, copies the texels it covers into the painting pixels, caps alpha by the
    /// mask's green channel and sums colour times alpha. It also counts each reference entry once
    /// when a texel's alpha reaches the threshold, and records which tiles hold painted texels.
    /// Results are published only while still enabled.
    /// </summary>
    void ProcessingThread_MainLoop(object obj)
    {
        var state = obj as ProcessingState;
        int texels_per_tile = state.tile_size - 1;
        int dst_w = state.dst_w;
        int dst_h = state.dst_h;
        Color32[] dst_px = state.dst_pixels;
        Color32[] msk_px = state.msk_pixels;
        bool use_mask = msk_px != null;
        long sumRA = 0, sumGA = 0, sumBA = 0, sumA = 0;
        int ref_w = state.ref_w;
        int ref_h = state.ref_h;
        int[] rm = state.ref_pixels;
        bool[] ref_accounted = new bool[rm.Length];
        int ref_count = 0;
        System.Action<int> AccountRef = (rc_id) =>
        {
            if (ref_accounted[rc_id]) return;
            ref_count++;
            ref_accounted[rc_id] = true;
        };
        Pixmap<bool> active_tiles = new Pixmap<bool>((dst_w + 1) / texels_per_tile + 1, (dst_h + 1) / texels_per_tile + 1);
        byte thr = state.ref_threshold;
        int n_tiles = state.tiles.Count;
        for (int k = 0; k < n_tiles; k++)
        {
            var tile = state.tiles[k];
            if (!state.enabled) return;
            if (tile.tx < 0) continue;
            if (tile.ty < 0) continue;
            if (tile.tx >= active_tiles.w) continue;
            if (tile.ty >= active_tiles.h) continue;
            int ww = tile.pixmap.w;
            var px = tile.pixmap.pixels;
            int x_offset = tile.tx * texels_per_tile - (int)canvas_offset.x;
            int y_offset = tile.ty * texels_per_tile - (int)canvas_offset.y;
            int xxl = Mathf.Max(x_offset, 0);
            // The inclusive range spans tile_size texels, so the last row and column overlap the
            // next tile's first ones.
            int xxh = Mathf.Min(x_offset + texels_per_tile, dst_w - 1);
            int yyl = Mathf.Max(y_offset, 0);
            int yyh = Mathf.Min(y_offset + texels_per_tile, dst_h - 1);
            bool tile_active = false;
            bool tile_has_neighbor_0 = false;
            bool tile_has_neighbor_1 = false;
            for (int yy = yyl; yy <= yyh; yy++)
            {
                int yo0 = (yy-y_offset) * ww - x_offset;
                int yo1 = yy * dst_w;
                for (int xx = xxl; xx <= xxh; xx++)
                {
                    int xo0 = yo0 + xx;
                    int xo1 = yo1 + xx;
                    Color32 color = px[xo0];
                    if (use_mask)
                    {
                        color.a = System.Math.Min(color.a, msk_px[xo1].g);
                    }
                    sumRA += color.r * color.a;
                    sumGA += color.g * color.a;
                    sumBA += color.b * color.a;
                    sumA += color.a;
                    if (color.a >= thr)
                    {
                        // Maps pixmap texels to the reference map by integer scaling. Example:
                        // dst_w 400 and ref_w 100 map xx = 250 to 62.
                        int xt = xx * ref_w / dst_w;
                        int yt = yy * ref_h / dst_h;
                        int rc = rm[xt + yt * ref_w];
                        // The low 24 bits hold the entry index; bits 31 down to 24 each add one of
                        // the eight neighbouring indices to the count.
                        int rcx = rc & 0xffffff;
                        AccountRef(rcx);
                        if ((rc & (1 << 31)) != 0) AccountRef(rcx - 1);
                        if ((rc & (1 << 30)) != 0) AccountRef(rcx + 1);
                        if ((rc & (1 << 29)) != 0) AccountRef(rcx - ref_w);
                        if ((rc & (1 << 28)) != 0) AccountRef(rcx + ref_w);
                        if ((rc & (1 << 27)) != 0) AccountRef(rcx - 1 - ref_w);
                        if ((rc & (1 << 26)) != 0) AccountRef(rcx - 1 + ref_w);
                        if ((rc & (1 << 25)) != 0) AccountRef(rcx + 1 - ref_w);
                        if ((rc & (1 << 24)) != 0) AccountRef(rcx + 1 + ref_w);
                    }
                    if (color.a > 0)
                    {
                        tile_active = true;
                        // A painted texel on a tile's first row or column is shared with the
                        // previous tile, so that tile, and the diagonal one when both apply, is
                        // marked active too.
                        if (xx == x_offset) tile_has_neighbor_0 = true;
                        if (yy == y_offset) tile_has_neighbor_1 = true;
                    }
                    if (!state.enabled) return;
                    dst_px[xo1] = color;
                }
            }
            active_tiles[tile.tx, tile.ty] = tile_active;
            if (tile_has_neighbor_0)
            {
                active_tiles[tile.tx-1, tile.ty] = true;
            }
            if (tile_has_neighbor_1)
            {
                active_tiles[tile.tx, tile.ty-1] = true;
            }
            if (tile_has_neighbor_0)
            {
                if (tile_has_neighbor_1)
                {
                    active_tiles[tile.tx-1, tile.ty-1] = true;
                }
            }
        }
        state.sumRA = sumRA;
        state.sumGA = sumGA;
        state.sumBA = sumBA;
        state.sumA = sumA;
        state.ref_count = ref_count;
        state.NonemptyTiles = new Dictionary<Vector2i, bool>();
        for (int ty = 0; ty < active_tiles.h; ty++)
        {
            for (int tx = 0; tx < active_tiles.w; tx++)
            {
                if (active_tiles[tx, ty])
                {
                    state.NonemptyTiles[new Vector2i(tx, ty)] = true; 
                }
            }
        }
        if (!state.enabled) return;
        
        state.done = true;
    }

    /// <summary>
    /// Keeps the last four pointer positions, pulls each new one toward the previous one, and
    /// samples a spline between the middle two points. Each newly reached integer point goes to the
    /// callback.
    /// </summary>
    class TrajectorySmoother
    {
        public Vector3 p0;
        public Vector3 p1;
        public Vector3 p2;
        public Vector3 p3;
        public bool previous_data;
        Vector2i last;
        SplineInterpolator splin;
        public float tau = 0.5f;

        public TrajectorySmoother(float tau = 0)
        {
            this.tau = Mathf.Clamp01(tau);
            splin = new SplineInterpolator(SplineType.Hermite);
            splin.tension = 0;
            splin.bias = 0;
        }

        public void NewPoint(Vector3 p, float accuracy, System.Action<Vector2i, bool> callback, bool ignore_tau = false)
        {
            var cas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
            // Dividing tau by deltaTime ties the smoothing to frame time. Example: MarkerTau 0.01
            // at 0.02 s per frame gives tau 0.5.
            tau = cas.MarkerTau;
            tau /= Mathf.Max(Time.deltaTime, 1e-5f);
            p.z = 0;
            if (previous_data)
            {
                float dist_no_tau = cas.MarkerDistNoTau;
                float tau_pow = cas.MarkerTauPow;
                float dist = (p - p3).magnitude;
                float rel_dist = dist / dist_no_tau;
                // Moves shorter than MarkerDistNoTau give k = 1 and no blending; longer ones give
                // the previous point more weight, approaching tau/(1 + tau). Example: tau 0.5,
                // four times the distance and power 1 give k 0.25 and w_prev 0.25.
                float k = Mathf.Pow(1f / Mathf.Max(rel_dist, 1f), tau_pow);
                float w_prev = tau / (1f + tau) * (1f - k);
                float w_new = 1f - w_prev;
                if (!ignore_tau)
                {
                    p = p * w_new + p3 * w_prev;
                }
                p0 = p1;
                p1 = p2;
                p2 = p3;
                p3 = p;
                dist = (p2 - p1).magnitude;
                rel_dist = dist / dist_no_tau;
                k = Mathf.Pow(1f / Mathf.Max(rel_dist, 1f), tau_pow);
                splin.tension = k;
                // Reproduction strokes skip blending and use a linear spline with tension 1.
                if (ignore_tau)
                {
                    splin.tension = 1;
                }
                splin.spline_type = SplineType.Hermite;
                if (ignore_tau)
                {
                    splin.spline_type = SplineType.Linear;
                }
                // Length is estimated from the end tangents and the gap between their extended
                // points; samples every 0.5 units, so length 10 gives 20 steps and identical
                // points give none.
                Vector3 d0 = p1 - p0;
                Vector3 d1 = p2 - p3;
                Vector3 e0 = p1 + d0;
                Vector3 e1 = p2 + d1;
                float length = d0.magnitude + d1.magnitude + (e1 - e0).magnitude;
                float step = 0.5f;
                int n_steps = Mathf.CeilToInt(length / step);
                float n_steps_f = n_steps;
                for (int i = 1; i <= n_steps; i++)
                {
                    float s = i / n_steps_f;
                    Vector4 weights = splin[s];
                    p = p0 * weights.x + p1 * weights.y + p2 * weights.z + p3 * weights.w;
                    Vector2i ip = (Vector2i)p.To2D();
                    // Consecutive samples landing on the same integer point are emitted once.
                    if (ip != last)
                    {
                        callback(ip, false);
                    }
                    last = ip;
                }
            }
            else
            {
                // A stroke's first point fills all four slots, so the next spline starts from
                // rest, and is emitted with first_point true.
                p0 = p;
                p1 = p;
                p2 = p;
                p3 = p;
                previous_data = true;
                last = (Vector2i)p.To2D();
                callback(last, true);
            }
        }
    }
}
