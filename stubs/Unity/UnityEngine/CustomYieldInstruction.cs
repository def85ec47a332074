// Stand-in for Unity's UnityEngine.CustomYieldInstruction: a coroutine waits while keepWaiting is true.
namespace UnityEngine
{
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
}
