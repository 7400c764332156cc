// Stand-in for Unity's Mesh (engine stand-in): keeps vertices, uv, colors, triangles and bounds.
namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        Color[] _colors = new Color[0];
        int[] _triangles = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); }
        }

        /// <summary>
        /// Arrays of any length are kept here, for uv and for colors; Unity refuses a non-empty uv
        /// or colors array whose length differs from the vertex count and logs an error.
        /// </summary>
        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = (Vector2[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])_colors.Clone(); }
            set { _colors = (Color[])value.Clone(); }
        }

        // As in Unity, assigning triangles recalculates the bounds.
        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            set
            {
                _triangles = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = _vertices[0], max = _vertices[0];
            foreach (var v in _vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _uv = new Vector2[0];
            _colors = new Color[0];
            _triangles = new int[0];
            bounds = new Bounds(Vector3.zero, Vector3.zero);
        }
    }
}
