// Stand-in for Unity's Collider (engine stand-in): an enabled shape that rays can hit (see BoxCollider).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // A ray against this collider only; a disabled or inactive collider is not hit.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || !gameObject.activeInHierarchy) return false;
            return HitTest(ray, maxDistance, out hitInfo);
        }

        // The shape's own ray test; a ray starting inside does not hit, as in Unity.
        internal virtual bool HitTest(Ray ray, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
