// Stand-in for Unity's UnityEngine.Texture2D: a blank placeholder of a size (no pixels).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
