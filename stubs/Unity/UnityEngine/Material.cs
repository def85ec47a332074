// Stand-in for Unity's UnityEngine.Material: a placeholder (no shaders here).
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(Material source)
        {
        }
    }
}
