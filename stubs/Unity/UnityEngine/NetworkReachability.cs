// Stand-in for Unity's UnityEngine.NetworkReachability: how the phone reaches the internet.
namespace UnityEngine
{
    public enum NetworkReachability
    {
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork
    }
}
