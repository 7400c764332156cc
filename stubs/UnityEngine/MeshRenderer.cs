// Stand-in for Unity's MeshRenderer (engine stand-in): the renderer of a MeshFilter's mesh.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
