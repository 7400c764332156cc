// Stand-in for Unity's GL (engine stand-in): keeps the matrix stack and the primitive being begun; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GL
    {
        public const int QUADS = 7;

        static readonly Stack<Matrix4x4[]> _stack = new Stack<Matrix4x4[]>();
        static Matrix4x4 _modelview = Matrix4x4.identity;
        static Matrix4x4 _projection = Matrix4x4.identity;
        static int _mode = -1;
        static Vector2 _texCoord;

        public static void PushMatrix()
        {
            _stack.Push(new[] { _modelview, _projection });
        }

        public static void PopMatrix()
        {
            var top = _stack.Pop();
            _modelview = top[0];
            _projection = top[1];
        }

        // Screen space from (0,0) bottom-left to (1,1) top-right.
        public static void LoadOrtho()
        {
            _modelview = Matrix4x4.identity;
            _projection = Matrix4x4.Ortho(0f, 1f, 0f, 1f, -1f, 100f);
        }

        public static void Begin(int mode) { _mode = mode; }
        public static void End() { _mode = -1; }

        public static void TexCoord2(float x, float y) { _texCoord = new Vector2(x, y); }

        // A vertex of the primitive begun; nothing is drawn.
        public static void Vertex3(float x, float y, float z)
        {
        }
    }
}
