// Stand-in for the Soomla store's Soomla.Store.VirtualGood.
namespace Soomla.Store
{
    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string itemId) : base(itemId)
        {
        }
    }
}
