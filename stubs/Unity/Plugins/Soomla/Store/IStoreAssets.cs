// Stand-in for the Soomla store's Soomla.Store.IStoreAssets: the game's catalogue.
namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualGood[] GetGoods();
    }
}
