// Stand-in for the Soomla store's Soomla.Store.PurchaseWithMarket: bought with real money in the market.
namespace Soomla.Store
{
    public class PurchaseWithMarket : PurchaseType
    {
        public PurchaseWithMarket(string productId, double price)
        {
        }
    }
}
