// Stand-in for Unity's UnityEngine.Events.UnityAction: a listener without arguments.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
