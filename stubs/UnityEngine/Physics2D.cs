// Stand-in for Unity's Physics2D (engine stand-in): 2D rays against the active, enabled 2D colliders of the scene.
namespace UnityEngine
{
    public static class Physics2D
    {
        // The nearest hit; with a zero direction, the collider under the origin point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            float length = Mathf.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 dir = length > 0f ? direction / length : Vector2.zero;
            var nearest = new RaycastHit2D();
            foreach (var collider in Object.FindObjectsOfType<Collider2D>())
            {
                RaycastHit2D hit;
                // All layers count; Unity's default skips Ignore Raycast.
                if (collider.enabled && collider.HitTest(origin, dir, out hit) && (nearest.collider == null || hit.distance < nearest.distance))
                {
                    nearest = hit;
                }
            }
            return nearest;
        }
    }
}
