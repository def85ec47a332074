// Stand-in for the Soomla Profile namespace, which the game imports but does not use.
namespace Soomla.Profile
{
}
