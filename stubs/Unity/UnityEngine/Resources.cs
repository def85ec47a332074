// Stand-in for Unity's UnityEngine.Resources: there are no loaded assets to free.
namespace UnityEngine
{
    public static class Resources
    {
        public static void UnloadUnusedAssets()
        {
        }
    }
}
