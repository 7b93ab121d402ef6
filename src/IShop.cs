using System;
using System.Collections.Generic;

/// <summary>
/// Shop contract: the catalogue as StoreItems, and ownership, price, currency and pack value looked
/// up by SKU; Purchase reports through onSuccess or onFail.
/// </summary>
public interface IShop
{
    bool Loaded { get; }
    Action Purchased { get; set; }
    void Init();
    List<StoreItem> LoadShopItems();
    bool CheckIAP(string sku);
    void Purchase(string sku, Action onSuccess, Action onFail);
    long GetBalance();
    long GetItemPrice(string sku);
    string GetItemCurrecny(string sku);
    string GetCoinsPackValue(string sku);
}
