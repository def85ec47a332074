// Stand-in for the Soomla store's Soomla.Store.StoreEvents: the store's static events.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        /// <summary>
        /// Handlers added to this event and the next are dropped and never run, unlike the Soomla
        /// store, which raises both.
        /// </summary>
        public static event Action<PurchasableVirtualItem> OnItemPurchaseStarted { add { } remove { } }
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased { add { } remove { } }
        public static event Action OnSoomlaStoreInitialized;

        internal static void RaiseMarketPurchaseStarted(PurchasableVirtualItem item)
        {
            if (OnMarketPurchaseStarted != null)
            {
                OnMarketPurchaseStarted(item);
            }
        }

        internal static void RaiseMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
        {
            if (OnMarketPurchase != null)
            {
                OnMarketPurchase(item, payload, extra);
            }
        }

        internal static void RaiseSoomlaStoreInitialized()
        {
            if (OnSoomlaStoreInitialized != null)
            {
                OnSoomlaStoreInitialized();
            }
        }

        internal static void Reset()
        {
            OnMarketPurchaseStarted = null;
            OnMarketPurchase = null;
            OnSoomlaStoreInitialized = null;
        }
    }
}
