// Stand-in for Unity's UnityEngine.Canvas: the sorting a menu's canvas draws with.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }
}
