// Stand-in for Unity's UnityEngine.UI.Image: a Graphic showing a sprite.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get
            {
                return m_Sprite;
            }
            set
            {
                m_Sprite = value;
            }
        }

        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            // Always true; Unity tests sprite alpha when alphaHitTestMinimumThreshold is above
            // zero.
            return true;
        }
    }
}
