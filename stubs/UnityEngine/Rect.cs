// Stand-in for Unity's Rect (engine stand-in): x, y, width, height, with the center, the min/max corners and the xMin/xMax/yMin/yMax edges (a negative width or height swaps the edges).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public Rect(Vector2 position, Vector2 size)
            : this(position.x, position.y, size.x, size.y)
        {
        }

        public float width { get { return m_Width; } }
        public float height { get { return m_Height; } }

        public Vector2 size { get { return new Vector2(m_Width, m_Height); } }

        public Vector2 center
        {
            get { return new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); }
        }

        public Vector2 min { get { return new Vector2(xMin, yMin); } }
        public Vector2 max { get { return new Vector2(xMax, yMax); } }

        public float xMin { get { return Math.Min(m_XMin, m_XMin + m_Width); } }
        public float yMin { get { return Math.Min(m_YMin, m_YMin + m_Height); } }
        public float xMax { get { return Math.Max(m_XMin, m_XMin + m_Width); } }
        public float yMax { get { return Math.Max(m_YMin, m_YMin + m_Height); } }

    }
}
