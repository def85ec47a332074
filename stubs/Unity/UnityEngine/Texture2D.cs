// Stand-in for Unity's UnityEngine.Texture2D: a blank placeholder (no pixels).
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }
}
