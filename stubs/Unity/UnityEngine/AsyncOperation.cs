// Stand-in for Unity's UnityEngine.AsyncOperation: a background operation a coroutine can wait for.
namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
