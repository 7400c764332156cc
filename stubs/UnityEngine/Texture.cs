// Stand-in for Unity's Texture (engine stand-in): size, filter and wrap mode of an image.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture()
        {
        }

        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }
}
