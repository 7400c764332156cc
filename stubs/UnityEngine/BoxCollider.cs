// Stand-in for Unity's BoxCollider (engine stand-in): a box (center, size) in the object's local space, hit-tested by rays in that space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // Slab test in local space; the ray parameter is the world distance since the ray's direction is normalized.
        internal override bool HitTest(Ray ray, float maxDistance, out RaycastHit hitInfo)
        {
            // Only distance and collider are set here; Unity's hit also carries the point and
            // normal.
            hitInfo = new RaycastHit();
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
            Vector3 d = toLocal.MultiplyVector(ray.direction);
            float[] origin = { o.x, o.y, o.z };
            float[] dir = { d.x, d.y, d.z };
            float[] c = { center.x, center.y, center.z };
            float[] half = { Mathf.Abs(size.x) * 0.5f, Mathf.Abs(size.y) * 0.5f, Mathf.Abs(size.z) * 0.5f };

            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float min = c[i] - half[i], max = c[i] + half[i];
                if (dir[i] == 0f)
                {
                    if (origin[i] < min || origin[i] > max) return false;
                    continue;
                }
                float t1 = (min - origin[i]) / dir[i];
                float t2 = (max - origin[i]) / dir[i];
                if (t1 > t2)
                {
                    float t = t1; t1 = t2; t2 = t;
                }
                if (t1 > tNear) tNear = t1;
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            if (tNear < 0f || tNear > maxDistance) return false;

            hitInfo.distance = tNear;
            hitInfo.collider = this;
            return true;
        }
    }
}
