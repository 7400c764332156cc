// Stand-in for Unity's BoxCollider2D (engine stand-in): the unit square (Unity's default size, no offset) in the object's local x/y, hit-tested in that space.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        internal override bool HitTest(Vector2 origin, Vector2 direction, out RaycastHit2D hit)
        {
            hit = new RaycastHit2D();
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(new Vector3(origin.x, origin.y, transform.position.z));
            Vector3 d = toLocal.MultiplyVector(new Vector3(direction.x, direction.y, 0f));
            float[] p = { o.x, o.y };
            float[] dir = { d.x, d.y };

            float tNear = 0f, tFar = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                if (dir[i] == 0f)
                {
                    if (p[i] < -0.5f || p[i] > 0.5f) return false;
                    continue;
                }
                float t1 = (-0.5f - p[i]) / dir[i];
                float t2 = (0.5f - p[i]) / dir[i];
                if (t1 > t2)
                {
                    float t = t1; t1 = t2; t2 = t;
                }
                if (t1 > tNear) tNear = t1;
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            // Only collider and distance are set here; Unity also fills in the hit point and
            // normal, which stay zero in this stub.
            hit.collider = this;
            hit.distance = tNear;
            return true;
        }
    }
}
