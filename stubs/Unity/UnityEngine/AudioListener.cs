// Stand-in for Unity's UnityEngine.AudioListener: the master volume, a plain value here (no sound).
namespace UnityEngine
{
    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}
