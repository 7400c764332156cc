using System.Collections.Generic;
using UnityEngine;

// A path to paint along, in coordinates relative to the drawable's full UV rectangle (0..1).
[System.Serializable]
public class PaintPath
{
    public List<Vector2> Points = new List<Vector2>();
}
