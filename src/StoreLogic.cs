/*
 * Handles the premium in-app purchase through the Soomla store and checks its receipt with a
 * remote server. Start sets up the store, subscribes to purchase events and restores two saved
 * flags. OnMarketPurchase stores the receipt and starts CheckPurchase, and Update retries the
 * check every 60 seconds until a server answer has been recorded. That answer sets blockPremium,
 * which IsPremiumBought and Select consult before granting premium skins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Soomla;
using Soomla.Store;
using CodeStage.AntiCheat.ObscuredTypes;

public class StoreLogic : MonoBehaviour
{
    public static StoreLogic instance;

    /// <summary>
    /// When true, premium counts as not bought even if the store balance is positive.
    /// </summary>
    bool blockPremium = false;
    string s = "<nothing>";
    /// <summary>
    /// Set once the server has answered with true or false, whichever it was.
    /// </summary>
    bool purchaseVerified = false;

    string premiumSku = "premium";

    /// <summary>
    /// Starts at 0, so the first Update with an unverified purchase checks right away.
    /// </summary>
    private float verifyPremiumElapsed = 0;

    void Awake()
    {
        if (instance != null)
        {
            DestroyImmediate(this.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
    }

	// Use this for initialization
	void Start ()
    {
        if (!SoomlaStore.Initialized) {
            SoomlaStore.Initialize(new Micropayments());
        }
        StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
        StoreEvents.OnItemPurchaseStarted += OnItemPurchaseStarted;
        StoreEvents.OnItemPurchased += OnItemPurchased;
        StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
        SoomlaStore.StartIabServiceInBg();

        blockPremium = (PlayerPrefs.GetInt("block_premium", 0) == 1);
        purchaseVerified = (PlayerPrefs.GetInt("purchase_verified", 0) == 1);
        Debug.LogFormat("Verification Server Verified: {0}", purchaseVerified);
    }

    void Update ()
    {
        if (!purchaseVerified)
        {
            // Until an answer is recorded, premium is never blocked, even if block_premium was
            // saved earlier.
            blockPremium = false;
            verifyPremiumElapsed -= Time.deltaTime;
            if (verifyPremiumElapsed < 0)
            {
                verifyPremiumElapsed = 60;
                if (IsBought(premiumSku))
                {
                    // This is the receipt saved by OnMarketPurchase, and empty strings make
                    // CheckPurchase return without sending a request.
                    string originalJson = PlayerPrefs.GetString("premium_original_json", string.Empty);
                    string signature = PlayerPrefs.GetString("premium_signature", string.Empty);
                    StartCoroutine(CheckPurchase(originalJson, signature));
                }
            }
        }
	}

    public void OnSoomlaStoreInitialized()
    {
    }

    public void RestorePurchases()
    {
        SoomlaStore.RestoreTransactions();
    }

    public bool IsBought(string id)
    {
        // Ownership is taken from the local store balance of the item.
        if(StoreInventory.GetItemBalance(id) > 0)
        {
            return true;
        }
        return false;
    }

    public void BuyPremium()
    {
        StoreInventory.BuyItem(premiumSku);
    }

    public bool IsPremiumBought()
    {
        if (blockPremium) return false;
        return IsBought(premiumSku);
    }

    /// <summary>
    /// Returns true when the skin was applied. A premium skin without the purchase starts a
    /// purchase instead and returns false, leaving the selection unchanged.
    /// </summary>
    public bool Select(SkinData skinData)
    {
        if (skinData == null)
        {
            Skin.instance.SelectSkin(skinData);
            return true;
        }

        if (skinData.premium)
        {
            if (!IsPremiumBought())
            {
                StoreInventory.BuyItem(premiumSku);
                return false;
            }
            else
            {
                Skin.instance.SelectSkin(skinData);
                return true;
            }
        }
        else
        {
            Skin.instance.SelectSkin(skinData);
            return true;
        }
    }

    void OnDestroy()
    {
        // Stops the background billing service started in Start.
        SoomlaStore.StopIabServiceInBg();
    }

    public void OnMarketPurchaseStarted(PurchasableVirtualItem pvi)
    {
        s += "OnMarketPurchaseStarted: " + pvi.ItemId;
    }

    public void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        Debug.Log("OnMarketPurchase: " + pvi.ItemId);
        s += "OnMarketPurchase: " + pvi.ItemId;

        string originalJson;
        string signature;
        // Both receipt parts must be present in extra, or nothing is stored or checked.
        if (extra.TryGetValue("originalJson", out originalJson) && extra.TryGetValue("signature", out signature))
        {
            PlayerPrefs.SetString("premium_original_json", originalJson);
            PlayerPrefs.SetString("premium_signature", signature);
            PlayerPrefs.Save();
            StartCoroutine(CheckPurchase(originalJson, signature));
        }

    }

    IEnumerator CheckPurchase(string originalJson, string signature)
    {
        if (originalJson.Length < 1 || signature.Length < 1)
        {
            yield break;
        }

        WWWForm form = new WWWForm();
        form.AddField("argument1", originalJson);
        form.AddField("argument2", signature);

        WWW www = new WWW("http://verify.example/verify-googleplay.php", form);
        yield return www;
        
        // A reply containing false is tested first, so it wins over a reply that also contains
        // true. Either answer ends the periodic retries in Update.
        if (www.text.Contains("false"))
        {
            purchaseVerified = true;

            PlayerPrefs.SetInt("purchase_verified", 1);
            PlayerPrefs.Save();
            blockPremium = true;
            PlayerPrefs.SetInt("block_premium", 1);
        }
        else if (www.text.Contains("true"))
        {
            purchaseVerified = true;

            PlayerPrefs.SetInt("purchase_verified", 1);
            PlayerPrefs.Save();
            blockPremium = false;
            PlayerPrefs.SetInt("block_premium", 0);
        }

        // A reply with neither word changes no flags, so Update sends the receipt again within 60
        // seconds.
        PlayerPrefs.Save();
    }

    public void OnItemPurchaseStarted(PurchasableVirtualItem pvi)
    {
        s += "OnItemPurchaseStarted: " + pvi.ItemId;
    }

    public void OnItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
        s += "OnItemPurchased: " + pvi.ItemId;
    }

    public void OnStoreControllerInitialized()
    {
        s += "OnStoreControllerInitialized";
    }
}
