using System;
using System.Collections.Generic;

public class UnityShop : IShop
{
    public bool Loaded { get; protected set; }
    public Action Purchased { get; set; }

    public virtual void Init() { }
    public List<StoreItem> LoadShopItems() { return new List<StoreItem>(); }
    public bool CheckIAP(string sku) { return false; }
    public void Purchase(string sku, Action onSuccess, Action onFail) { }
    public long GetBalance() { return 0; }
    public long GetItemPrice(string sku) { return 0; }
    public string GetItemCurrecny(string sku) { return string.Empty; }
    public string GetCoinsPackValue(string sku) { return string.Empty; }
}
