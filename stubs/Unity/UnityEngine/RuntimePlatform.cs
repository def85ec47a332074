// Stand-in for Unity's UnityEngine.RuntimePlatform: the platforms the game checks for.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        WP8Player = 21
    }
}
