using UnityEngine;

// A widget of the sprite GUI: hit by the mouse within its renderer's bounds (unless its collision is off),
// and scaled by NormalizationScale from the scale it was made with.
public class SpriteGUIWidget : MonoBehaviour
{
    public enum CollisionModes
    {
        None,
        Bounds
    }

    public CollisionModes CollisionMode = CollisionModes.Bounds;
    public float NormalizationScale = 1;

    Vector3 base_scale;
    float applied_scale = 1;

    void Awake()
    {
        base_scale = transform.localScale;
    }

    void Update()
    {
        if (NormalizationScale == applied_scale) return;
        applied_scale = NormalizationScale;
        transform.localScale = base_scale * applied_scale;
    }

    internal bool HitTest(Ray ray, out float distance)
    {
        distance = 0;
        if (CollisionMode == CollisionModes.None) return false;
        var rndr = GetComponent<Renderer>();
        return rndr != null && rndr.enabled && rndr.bounds.IntersectRay(ray, out distance);
    }
}
