// Stand-in for Unity's UnityEngine.Touch: one finger on the screen, in pixels.
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }
}
