// Stand-in for the Soomla store's Soomla.Store.VirtualCurrencyPack (the game's catalogue has none).
namespace Soomla.Store
{
    public class VirtualCurrencyPack
    {
    }
}
