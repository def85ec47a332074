// Stand-in for Unity's UnityEngine.UIVertex: a UI mesh vertex (no geometry is built here).
namespace UnityEngine
{
    public struct UIVertex
    {
    }
}
