// Stand-in for Unity's GUI (engine stand-in): keeps colour and depth; draws nothing.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}
