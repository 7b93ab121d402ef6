/*
 * The goods of the shop panel: for each SKU its weapon, the 3D root that shows it and its icon.
 * Refresh brings in the goods of the shop catalogue the panel does not hold yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllGoodsLoader : MonoBehaviour
{
    [Serializable]
    public class ShopItem
    {
        public string SKU;
        public Weapon weapon;
        public GameObject Root3D;
        public UnityEngine.Object Icon2D;
    }

    public List<ShopItem> Goods = new List<ShopItem>();

    public void Refresh(string sku)
    {
        Goods.RemoveAll(good => good.weapon == null);
        foreach (StoreItem item in Singleton<Dispather>.GetInstance().Shop.LoadShopItems())
            if (!Goods.Exists(good => good.SKU == item.SKU))
                Goods.Add(new ShopItem { SKU = item.SKU, weapon = item.ItemObject, Root3D = item.ItemObject.transform.parent.gameObject, Icon2D = item.ItemObject.WeaponShopIcon });
    }
}
