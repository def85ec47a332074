// Stand-in for Unity's UnityEngine.YieldInstruction: the base of what a coroutine can wait for.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
