/*
 * Store asset list for the Soomla store. It declares one lifetime good, the premium skin pack,
 * bought through the market under product id "premium" at 2.99, and no currencies, packs or
 * categories.
 */
using Soomla;
using Soomla.Store;
using Soomla.Profile;
using UnityEngine;



namespace Soomla
{
    public class Micropayments : IStoreAssets
    {

        /// <summary>
        /// A LifetimeVG is bought once and then kept as owned.
        /// </summary>
        public static VirtualGood PREMIUM = new LifetimeVG("Premium Skin Pack", "", "premium", new PurchaseWithMarket("premium", 2.99));

        public int GetVersion()
        {
            return 0;
        }

        public VirtualCurrency[] GetCurrencies()
        {
            return new VirtualCurrency[] { };
        }

        public VirtualGood[] GetGoods()
        {
            return new VirtualGood[] { PREMIUM };
        }

        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            return new VirtualCurrencyPack[] { };
        }

        public VirtualCategory[] GetCategories()
        {
            return new VirtualCategory[] { };
        }

    }


}
