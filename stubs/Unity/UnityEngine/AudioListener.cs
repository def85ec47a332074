// Stand-in for Unity's UnityEngine.AudioListener: the master volume, a plain value here (no sound).
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
