// Stand-in for Unity's UnityEngine.CanvasRenderer: the alpha a UI Graphic is drawn with.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        [SerializeField] private float m_Alpha = 1f;

        public void SetAlpha(float alpha)
        {
            m_Alpha = alpha;
        }

        public float GetAlpha()
        {
            return m_Alpha;
        }
    }
}
