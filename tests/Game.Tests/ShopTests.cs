using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static ScreensTests;

public class ShopTests : GameTest
{
    public override void Dispose()
    {
        StandardPurchasingModule.SimulatePaid = false;
        base.Dispose();
    }

    static IShop Shop { get { return Singleton<Dispather>.GetInstance().Shop; } }

    [Fact]
    public void ShopBuyWithTooFewCoinsFailsAndKeepsTheBalance()
    {
        PlayerBinaryDataManager.Data.Coins = 1000;
        Open(Signal.RTUI_OpenShopFromEquip);
        Click("SCAR-H");
        Click("BuyButton");
        Assert.Equal(1000, Shop.GetBalance());
        Assert.False(Shop.CheckIAP("weapon_ar_scarh"));
        Assert.Equal("Buy", Find<Button>("BuyButton").GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void UnpaidCoinPackClosesTheWindowWithTheBalanceUnchanged()
    {
        Open(Signal.S_BuyCoins);
        string[] packs = Enum.GetNames(typeof(IAPid)).Where(n => n.StartsWith("currency")).ToArray();
        Assert.Equal(6, packs.Length);
        foreach (string pack in packs)
            Assert.Equal(new[] { Shop.GetCoinsPackValue(pack), Shop.GetItemPrice(pack) + " RUB" },
                Find<Button>(pack).GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.Length > 0));
        Click("currency_lite_pack");
        Assert.Null(Canvas("BuyCoins"));
        Assert.Equal(0, Shop.GetBalance());
    }

    [Fact]
    public void PaidCoinPackThenWeaponBoughtWithCoinsAndEquipped()
    {
        StandardPurchasingModule.SimulatePaid = true;
        Open(Signal.S_BuyCoins);
        Click("currency_medium_pack");
        Assert.Equal(2000, Shop.GetBalance());

        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_OpenShopFromEquip);
        Frames(1);
        Click("SCAR-H");
        Click("BuyButton");
        Click("BuyButton");
        PlayerBinaryDataManager.Reload();
        Assert.Equal(500, Shop.GetBalance());
        Assert.Equal("weapon_ar_scarh", PlayerBinaryDataManager.WeaponsData.HeavyWeapon);
        Assert.True(Shop.LoadShopItems().Single(i => i.SKU == "weapon_ar_scarh").isEquiped);
    }
}
