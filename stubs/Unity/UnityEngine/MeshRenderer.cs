// Stand-in for Unity's UnityEngine.MeshRenderer: the Renderer of a mesh (a TextMesh's).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
