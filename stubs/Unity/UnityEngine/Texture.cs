// Stand-in for Unity's UnityEngine.Texture: a size in pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
}
