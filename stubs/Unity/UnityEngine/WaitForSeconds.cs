// Stand-in for Unity's UnityEngine.WaitForSeconds: a coroutine waits that much scaled time.
namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
