// Stand-in for Unity's RenderTexture (engine stand-in): a render target of a size; nothing is ever drawn into it.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }
}
