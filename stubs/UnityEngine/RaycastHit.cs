// Stand-in for Unity's RaycastHit (engine stand-in): what a physics ray hit; the physics stand-in fills collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public float distance { get; set; }
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }
}
