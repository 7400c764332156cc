// Stand-in for Unity's Physics (engine stand-in): rays against the active, enabled colliders of the scene, nearest first.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                RaycastHit hit;
                if (collider.enabled && collider.HitTest(ray, Mathf.Infinity, out hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }
}
