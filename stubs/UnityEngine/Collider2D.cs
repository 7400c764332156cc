// Stand-in for Unity's Collider2D (engine stand-in): an enabled 2D shape that Physics2D rays can hit (see BoxCollider2D).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        // The shape's own 2D ray test; a zero direction tests the origin point, a ray starting inside hits at distance 0.
        internal virtual bool HitTest(Vector2 origin, Vector2 direction, out RaycastHit2D hit)
        {
            hit = new RaycastHit2D();
            return false;
        }
    }
}
