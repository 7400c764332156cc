using System.Linq;
using UnityEngine;

// Shows where to paint: after a delay without a touch, this object (a hand or a pointer) runs along
// the drawable's first paint path (PaintPath_Order picks it and its direction); a touch hides it.
[MonoBehaviourSingleton(OnlyActive = true)]
public class DrawableHintAnimator : MonoBehaviourSingleton<DrawableHintAnimator>
{
    public float Delay = 3;        // seconds
    public float PathDuration = 2; // seconds per run along the path

    ContourDrawable drawable;
    float start_time;

    public void SetDrawable(ContourDrawable drawable)
    {
        this.drawable = drawable;
        start_time = Time.time;
    }

    void Update()
    {
        PaintPath path = null;
        int direction = 1;
        bool show = drawable != null && drawable.DrawingEnabled
            && drawable.TimeSinceMousePress < start_time && Time.time > start_time + Delay;
        if (show)
        {
            var metadata = drawable.deriv_info.Metadata;
            show = metadata != null && metadata.PaintPaths.Count != 0;
            if (show)
            {
                int idx = drawable.PaintPath_Indices().FirstOrDefault();
                path = metadata.PaintPaths[idx == 0 ? 0 : Mathf.Abs(idx) - 1];
                direction = idx < 0 ? -1 : 1;
                show = path.Points.Count != 0;
            }
        }
        foreach (var rndr in GetComponentsInChildren<Renderer>())
        {
            rndr.enabled = show;
        }
        if (!show) return;

        int n = path.Points.Count;
        float runs = (Time.time - start_time - Delay) / PathDuration;
        float t = (runs - Mathf.Floor(runs)) * (n - 1);
        int i = Mathf.Clamp((int)t, 0, Mathf.Max(n - 2, 0));
        var p0 = path.Points[direction > 0 ? i : n - 1 - i];
        int i1 = Mathf.Min(i + 1, n - 1);
        var p1 = path.Points[direction > 0 ? i1 : n - 1 - i1];
        var r = drawable.DrawingZoneFullRect;
        var p = r.min + Vector2.Scale(Vector2.Lerp(p0, p1, t - i), r.size);
        var pos = drawable.transform.TransformPoint(p);
        pos.z = transform.position.z;
        transform.position = pos;
    }
}
