// Stand-in for Unity's UnityEngine.Renderer: the drawing settings of an object (nothing is drawn here).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingLayerID;
        public string sortingLayerName = "Default";
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
    }
}
