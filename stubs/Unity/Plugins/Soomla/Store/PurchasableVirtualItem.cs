// Stand-in for the Soomla store's Soomla.Store.PurchasableVirtualItem: an item the market sells, by id.
namespace Soomla.Store
{
    public abstract class PurchasableVirtualItem
    {
        public string ItemId { get; private set; }

        protected PurchasableVirtualItem(string itemId)
        {
            ItemId = itemId;
        }
    }
}
