// Stand-in for the Soomla store's Soomla.Store.SoomlaStore: the game's catalogue and in-memory balances; only a test completes a market purchase.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        static IStoreAssets assets;
        internal static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        public static bool Initialized { get; private set; }

        public static bool Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            Initialized = true;
            StoreEvents.RaiseSoomlaStoreInitialized();
            return true;
        }

        /// <summary>
        /// Empty in this stub, while the real store starts its billing service in the background on
        /// Android.
        /// </summary>
        public static void StartIabServiceInBg()
        {
        }

        public static void StopIabServiceInBg()
        {
        }

        /// <summary>
        /// Only prints in this stub, while the real store asks the market for past purchases and
        /// reports them through store events.
        /// </summary>
        public static void RestoreTransactions()
        {
            Console.WriteLine("Store: restore transactions, nothing to restore");
        }

        public static void CompleteMarketPurchaseForTest(string itemId, string originalJson, string signature)
        {
            PurchasableVirtualItem item = GetItem(itemId);
            balances[itemId] = 1;
            StoreEvents.RaiseMarketPurchase(item, "", new Dictionary<string, string>
            {
                { "originalJson", originalJson },
                { "signature", signature }
            });
        }

        internal static PurchasableVirtualItem GetItem(string itemId)
        {
            if (assets != null)
            {
                foreach (VirtualGood good in assets.GetGoods())
                {
                    if (good.ItemId == itemId)
                    {
                        return good;
                    }
                }
            }
            throw new ArgumentException("Store: no item " + itemId);
        }

        internal static void ResetState()
        {
            assets = null;
            Initialized = false;
            balances.Clear();
            StoreEvents.Reset();
        }
    }
}
