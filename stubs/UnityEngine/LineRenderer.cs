// Stand-in for Unity's LineRenderer (engine stand-in): the line's points, widths and colours; draws nothing.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get { return _positions.Length; }
            set { System.Array.Resize(ref _positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }

        // The box around the points (in the object's space unless useWorldSpace).
        public override Bounds bounds
        {
            get
            {
                if (_positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Vector3 min = _positions[0], max = _positions[0];
                foreach (var p in _positions)
                {
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                // The box covers only the points, not startWidth or endWidth. Unity's line bounds
                // also grow by the line's width.
                var box = new Bounds((min + max) * 0.5f, max - min);
                return useWorldSpace ? box : ToWorld(box, transform.localToWorldMatrix);
            }
        }
    }
}
