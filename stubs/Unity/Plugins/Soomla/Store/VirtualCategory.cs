// Stand-in for the Soomla store's Soomla.Store.VirtualCategory (the game's catalogue has none).
namespace Soomla.Store
{
    public class VirtualCategory
    {
    }
}
