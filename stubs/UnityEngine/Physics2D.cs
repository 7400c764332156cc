// Stand-in for Unity's Physics2D (engine stand-in): 2D rays against the active, enabled 2D colliders of the scene.
namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // The nearest hit; with a zero direction, the collider under the origin point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            float length = Mathf.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 dir = length > 0f ? direction / length : Vector2.zero;
            var nearest = new RaycastHit2D();
            foreach (var collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                RaycastHit2D hit;
                if (collider.HitTest(origin, dir, distance, out hit) && (nearest.collider == null || hit.distance < nearest.distance))
                {
                    nearest = hit;
                }
            }
            return nearest;
        }
    }
}
