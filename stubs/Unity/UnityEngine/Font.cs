// Stand-in for Unity's UnityEngine.Font: a placeholder.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
