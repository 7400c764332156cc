// Stand-in for Unity's RaycastHit2D (engine stand-in): what a 2D ray hit; no collider when nothing was hit.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public float distance { get; set; }
        public Collider2D collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }
}
