// Stand-in for the Soomla store's Soomla.Store.LifetimeVG: a good bought once and kept.
namespace Soomla.Store
{
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(itemId)
        {
        }
    }
}
