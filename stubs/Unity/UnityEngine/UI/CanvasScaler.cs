// Stand-in for Unity's UnityEngine.UI.CanvasScaler: holds the reference resolution the UI scales to.
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
