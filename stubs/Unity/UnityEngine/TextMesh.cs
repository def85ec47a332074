// Stand-in for Unity's UnityEngine.TextMesh: 3D text settings (drawn by its MeshRenderer, here nothing).
namespace UnityEngine
{
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public TextAlignment alignment;
        public TextAnchor anchor;
        public float characterSize = 1f;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public bool richText = true;
        public float tabSize = 4f;
        public float lineSpacing = 1f;
        public float offsetZ;
    }
}
