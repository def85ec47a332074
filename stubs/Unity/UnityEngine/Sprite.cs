// Stand-in for Unity's UnityEngine.Sprite: a rectangle of a texture with a pixels-per-unit scale.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }
}
