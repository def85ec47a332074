// Stand-in for the Soomla store's Soomla.Store.PurchaseType.
namespace Soomla.Store
{
    public abstract class PurchaseType
    {
    }
}
