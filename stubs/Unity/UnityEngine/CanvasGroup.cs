// Stand-in for Unity's UnityEngine.CanvasGroup: an alpha for a group of UI elements.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
