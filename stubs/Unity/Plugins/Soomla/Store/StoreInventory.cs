// Stand-in for the Soomla store's Soomla.Store.StoreInventory: balances, and a market that leaves every purchase unpaid.
using System;

namespace Soomla.Store
{
    public static class StoreInventory
    {
        public static int GetItemBalance(string itemId)
        {
            int balance;
            SoomlaStore.balances.TryGetValue(itemId, out balance);
            return balance;
        }

        public static void BuyItem(string itemId)
        {
            StoreEvents.RaiseMarketPurchaseStarted(SoomlaStore.GetItem(itemId));
            Console.WriteLine("Store: purchase of " + itemId + " not paid");
        }
    }
}
