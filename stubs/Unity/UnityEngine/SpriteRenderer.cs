// Stand-in for Unity's UnityEngine.SpriteRenderer: a sprite and colour; bounds from the sprite's size in world units.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>
        /// Centred on the position: the sprite's pixels / pixelsPerUnit times the scale through the parents.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                float x = sprite.rect.width / sprite.pixelsPerUnit;
                float y = sprite.rect.height / sprite.pixelsPerUnit;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    x *= Mathf.Abs(t.localScale.x);
                    y *= Mathf.Abs(t.localScale.y);
                }
                return new Bounds(transform.position, new Vector3(x, y, 0f));
            }
        }
    }
}
