// Stand-in for Unity's UnityEngine.KeyCode: the keys the game and the device console name (Unity's values).
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        W = 119,
        F5 = 286
    }
}
