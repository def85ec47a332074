// Stand-in for the Soomla store's Soomla.Store.VirtualCurrency (the game's catalogue has none).
namespace Soomla.Store
{
    public class VirtualCurrency
    {
    }
}
