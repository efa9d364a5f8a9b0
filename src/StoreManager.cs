using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-app store: buys and restores the packages through the billing service and answers what the
/// player owns from what billing reported. It persists across scenes so that a purchase made on the main
/// menu is still known, as just unlocked, when a snow globe is entered.
/// </summary>
public class StoreManager : MonoBehaviour
{
    #region Enumerated Types
    public enum IAP { Anna, Kristoff, Olaf, BuyAll }
    #endregion

    #region Nested Types
    public class StoreItem
    {
        public IAP iap;
        public string productId;
        /// <summary>
        /// Set when a purchase of this item is paid; cleared by whoever shows the new content.
        /// </summary>
        public bool justUnlocked;
        public bool owned;

        public StoreItem(IAP iap)
        {
            this.iap = iap;
            productId = iap.ToString().ToLower();
        }

        /// <summary>
        /// Owned on its own; a BuyAll purchase does not count here (see IsProductPurchased).
        /// </summary>
        public bool Unlocked()
        {
            return owned;
        }
    }
    #endregion

    #region Static Members
    static StoreManager instance;
    public static StoreManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("StoreManager").AddComponent<StoreManager>();
            }
            return instance;
        }
    }

    public static event Action OnStartPurchase = delegate { };
    public static event Action OnFinishPurchase = delegate { };
    public static event Action OnStartRestore = delegate { };
    public static event Action OnFinishRestore = delegate { };
    #endregion

    #region Public Fields
    public List<StoreItem> inventory = new List<StoreItem>();
    /// <summary>
    /// Set by a paid purchase, cleared once the purchase has been commented on.
    /// </summary>
    public bool unlockedNewIAP;
    #endregion

    #region MonoBehaviour Messages
    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        foreach (IAP iap in Enum.GetValues(typeof(IAP)))
        {
            inventory.Add(new StoreItem(iap));
        }
        // What the player already owns is known before anything asks.
        RestorePurchases();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
    #endregion

    #region Public Methods
    public StoreItem GetItem(IAP iap)
    {
        return inventory.Find(item => item.iap == iap);
    }

    /// <summary>
    /// A package is purchased when it was bought on its own or with BuyAll.
    /// </summary>
    public bool IsProductPurchased(IAP iap)
    {
        return GetItem(iap).Unlocked() || GetItem(IAP.BuyAll).Unlocked();
    }

    public bool CheckPurchasedAll()
    {
        foreach (StoreItem item in inventory)
        {
            if (item.iap != IAP.BuyAll && !IsProductPurchased(item.iap))
            {
                return false;
            }
        }
        return true;
    }

    public void Purchase(IAP iap)
    {
        OnStartPurchase();
        Billing.Purchase(GetItem(iap).productId, OnPurchaseResult);
    }

    public void RestorePurchases()
    {
        OnStartRestore();
        Billing.Restore(OnRestoreResult);
    }

    /// <summary>
    /// Opens the store on the main menu (called there after a return that asked for it).
    /// </summary>
    public void PromptStoreOpen()
    {
        if (MainMenuManager.instance != null)
        {
            MainMenuManager.instance.storeMenu.Open();
        }
    }
    #endregion

    #region Private Methods
    void OnPurchaseResult(string productId, bool paid)
    {
        StoreItem item = inventory.Find(i => i.productId == productId);
        if (paid && !item.owned)
        {
            item.owned = true;
            item.justUnlocked = true;
            unlockedNewIAP = true;
        }
        OnFinishPurchase();
    }

    void OnRestoreResult(string[] productIds)
    {
        foreach (StoreItem item in inventory)
        {
            item.owned |= Array.IndexOf(productIds, item.productId) >= 0;
        }
        OnFinishRestore();
    }
    #endregion
}
