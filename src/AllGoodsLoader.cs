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

    public void Refresh(string sku) { }
}
