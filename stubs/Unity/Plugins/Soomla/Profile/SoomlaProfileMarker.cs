// Stand-in for the Soomla Profile namespace, which the game imports but does not use.
namespace Soomla.Profile
{
    internal static class SoomlaProfileMarker
    {
    }
}
