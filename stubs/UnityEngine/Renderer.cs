// Stand-in for Unity's Renderer (engine stand-in): enabled state, materials (material copies the shared one on first use) and world bounds of the MeshFilter's mesh; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _sharedMaterial;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return _sharedMaterial; }
            set { _sharedMaterial = value; }
        }

        // This renderer's own copy of its material, made on first access.
        public Material material
        {
            get
            {
                if (_sharedMaterial != null && _sharedMaterial.instanceOwner != this)
                {
                    var copy = new Material(_sharedMaterial);
                    copy.name = _sharedMaterial.name + " (Instance)";
                    copy.instanceOwner = this;
                    _sharedMaterial = copy;
                }
                return _sharedMaterial;
            }
            set
            {
                _sharedMaterial = value;
                if (value != null) value.instanceOwner = this;
            }
        }

        // The MeshFilter's mesh bounds through localToWorldMatrix.
        public virtual Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                return ToWorld(mesh.bounds, transform.localToWorldMatrix);
            }
        }

        // The axis-aligned box around the 8 corners of a local box.
        internal static Bounds ToWorld(Bounds local, Matrix4x4 m)
        {
            Vector3 c = local.center;
            Vector3 e = local.extents;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = m.MultiplyPoint3x4(new Vector3(
                    c.x + ((i & 1) == 0 ? -e.x : e.x),
                    c.y + ((i & 2) == 0 ? -e.y : e.y),
                    c.z + ((i & 4) == 0 ? -e.z : e.z)));
                if (i == 0)
                {
                    min = max = p;
                    continue;
                }
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
