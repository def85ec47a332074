// Stand-in for Unity's UnityEngine.QualitySettings: a plain value here.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }
}
