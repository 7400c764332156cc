using System.Collections.Generic;
using UnityEngine;

using Beldero.Utils;

// What is derived from a contour template for colouring it: the template material (its main texture is the
// distance-field mask: r, g foreground edges, b, a background), how it is shown, and the contour's metadata.
[System.Serializable]
public class ContourDerivativeInfo
{
    public string SrcPath;               // the template's source, names the saved painting
    public Material DstMat;              // the template's material; null: free drawing without a template
    public bool UseSource;               // the source is shown as it is, nothing to draw
    public bool ReproductionMode;        // the drawing is replayed rather than drawn
    public Color32 MostCommonColor = Color.white;
    public bool GenerateDistanceFields;  // the mask is a distance field that may be baked
    public Vector2 MaskDFSize;           // the mask's distance-field extent in texels
    public float PixelsPerCmOverride = -1;
    public ContourMetadata Metadata;

    public void SetVectorKeyword(Material mat)
    {
        SetVectorKeyword(mat, GenerateDistanceFields);
    }

    // the shader reads the mask as a distance field (VECTOR_ON) or as plain alpha
    public static void SetVectorKeyword(Material mat, bool vector)
    {
        if (vector)
        {
            mat.EnableKeyword("VECTOR_ON");
        }
        else
        {
            mat.DisableKeyword("VECTOR_ON");
        }
    }

    [System.Serializable]
    public class ContourMetadata
    {
        // per reference-map texel: index (x + y*w) of the contour texel it belongs to (low 24 bits),
        // and in bits 31..24 whether the neighbours -x, +x, -y, +y, -x-y, -x+y, +x-y, +x+y count with it
        public Pixmap<int> RefMap;
        public List<Vector2> Points = new List<Vector2>();  // contour texels, in reference-map coordinates
        public List<PaintPath> PaintPaths = new List<PaintPath>();
        public int TotalCount;     // contour texels to colour
        public int TotalWeight;
        public float AverageRadius; // average half-width of the areas, relative to the texture size
    }
}
