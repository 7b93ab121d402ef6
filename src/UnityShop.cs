/*
 * Shop on Unity Purchasing. Coin packs are bought from the store; goods (weapons, scopes,
 * attachments) are bought with coins. The coin balance and the owned goods live in the saved data;
 * prices, currencies and pack values come from the shipped weapon data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityShop : IShop, IStoreListener
{
    public bool Loaded { get; protected set; }
    public Action Purchased { get; set; }

    private IStoreController store;
    private Action paid, declined;
    private readonly List<StoreItem> items = new List<StoreItem>();

    public virtual void Init()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (IAPid id in Enum.GetValues(typeof(IAPid)))
            if (IsCoinsPack(id.ToString()))
                builder.AddProduct(id.ToString(), ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    static bool IsCoinsPack(string sku)
    {
        return sku.StartsWith("currency");
    }

    /// <summary>
    /// One item per good, the same instances on every call, with owned and equipped flags brought
    /// up to date. Each item's weapon sits under its own root, hidden until a screen shows it.
    /// </summary>
    public List<StoreItem> LoadShopItems()
    {
        if (items.Count > 0 && items[0].ItemObject == null)
            items.Clear();
        if (items.Count == 0)
            foreach (IAPid id in Enum.GetValues(typeof(IAPid)))
                if (!IsCoinsPack(id.ToString()))
                {
                    GameObject root = new GameObject(id.ToString());
                    items.Add(new StoreItem { SKUid = id, SKU = id.ToString(), ItemObject = LoadWeapons.Make<Weapon>(id.ToString(), root.transform) });
                    root.SetActive(false);
                }
        foreach (StoreItem item in items)
        {
            item.ItemPrice = GetItemPrice(item.SKU);
            item.ItemCurrency = GetItemCurrecny(item.SKU);
            item.isBuyed = CheckIAP(item.SKU);
            item.isEquiped = item.SKU == PlayerBinaryDataManager.WeaponsData.LightWeapon || item.SKU == PlayerBinaryDataManager.WeaponsData.HeavyWeapon;
        }
        return items;
    }

    public bool CheckIAP(string sku)
    {
        return sku == IAPid.defaultLightWeapon.ToString() || sku == IAPid.defaultHeavyWeapon.ToString() || PlayerBinaryDataManager.Data.Goods.Contains(sku);
    }

    /// <summary>
    /// A coin pack goes to the store; a good is paid with coins when the balance is enough and it
    /// is not owned yet. Either way onFail runs when nothing was bought.
    /// </summary>
    public virtual void Purchase(string sku, Action onSuccess, Action onFail)
    {
        if (IsCoinsPack(sku) && store != null)
        {
            paid = onSuccess;
            declined = onFail;
            store.InitiatePurchase(sku);
            return;
        }
        if (IsCoinsPack(sku) || Weapon.Data(sku) == null || CheckIAP(sku) || GetBalance() < GetItemPrice(sku))
        {
            if (onFail != null) onFail();
            return;
        }
        PlayerBinaryDataManager.Data.Coins -= GetItemPrice(sku);
        PlayerBinaryDataManager.Data.Goods.Add(sku);
        Done(onSuccess);
    }

    void Done(Action onSuccess)
    {
        PlayerBinaryDataManager.SaveBinaryPrefs();
        LoadShopItems();
        if (onSuccess != null) onSuccess();
        if (Purchased != null) Purchased();
    }

    public long GetBalance()
    {
        return PlayerBinaryDataManager.Data.Coins;
    }

    public long GetItemPrice(string sku)
    {
        string[] row = Weapon.Data(sku);
        return row == null ? 0 : long.Parse(row[15]);
    }

    public string GetItemCurrecny(string sku)
    {
        string[] row = Weapon.Data(sku);
        return row == null ? string.Empty : row[16];
    }

    public string GetCoinsPackValue(string sku)
    {
        string[] row = Weapon.Data(sku);
        return row == null ? string.Empty : row[17];
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        store = controller;
        Loaded = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Shop init failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        PlayerBinaryDataManager.Data.Coins += long.Parse(GetCoinsPackValue(e.purchasedProduct.definition.id));
        Done(paid);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + " " + reason);
        if (declined != null) declined();
    }
}
