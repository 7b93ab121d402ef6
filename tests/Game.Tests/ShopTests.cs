/*
 * Covers buying through the IShop the dispatcher holds, the shop and coin windows, the menu's shop
 * panel, and building the saved weapons with LoadWeapons. Purchases are paid only when
 * StandardPurchasingModule.SimulatePaid is set. Dispose turns it back off and resets the game
 * server after every test. Scene fabricates scene-held components by reflection, and Panel uses it
 * to build and enter the shop panel. The assertions read the balance back through Shop and the
 * saved weapons through PlayerBinaryDataManager.
 */
using System;
using System.Linq;
using System.Reflection;
using GameSparks.Core;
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
        // Puts purchases back to unpaid and resets the server before the base cleanup, so a paid
        // or signed-in test does not leak into the next.
        StandardPurchasingModule.SimulatePaid = false;
        GS.ResetServer();
        base.Dispose();
    }

    /// <summary>
    /// Read from the dispatcher on each use, so it follows whichever shop the current singleton
    /// holds.
    /// </summary>
    static IShop Shop { get { return Singleton<Dispather>.GetInstance().Shop; } }

    [Fact]
    public void ShopBuyWithTooFewCoinsFailsAndKeepsTheBalance()
    {
        // 1000 coins is below the SCAR-H price of 1500 (2000 drops to 500 in the paid test), so
        // the buy fails.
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
        // Each of the six coin packs shows its coin value and its price with " RUB". Empty labels
        // are filtered out before comparing.
        string[] packs = Enum.GetNames(typeof(IAPid)).Where(n => n.StartsWith("currency")).ToArray();
        Assert.Equal(6, packs.Length);
        foreach (string pack in packs)
            Assert.Equal(new[] { Shop.GetCoinsPackValue(pack), Shop.GetItemPrice(pack) + " RUB" },
                Find<Button>(pack).GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.Length > 0));
        // Without simulated payment the pack is not granted, yet the window still closes.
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
        // The medium pack grants 2000 coins.
        Assert.Equal(2000, Shop.GetBalance());

        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_OpenShopFromEquip);
        Frames(1);
        Click("SCAR-H");
        Click("BuyButton");
        // The first press does not complete the purchase; the second does. Their price of 1500
        // leaves 500.
        Click("BuyButton");
        ReloadSavedData();
        Assert.Equal(500, Shop.GetBalance());
        Assert.Equal("weapon_ar_scarh", PlayerBinaryDataManager.WeaponsData.HeavyWeapon);
        Assert.True(Shop.LoadShopItems().Single(i => i.SKU == "weapon_ar_scarh").isEquiped);
    }

    /// <summary>
    /// A scene-held component with each of its object fields wired to its own object, two levels
    /// under the component's object as the scene's rows hold them.
    /// </summary>
    static T Scene<T>() where T : MonoBehaviour
    {
        var root = new GameObject(typeof(T).Name);
        // The root stays inactive while fields are wired, so the component's enable callbacks see
        // every field set.
        root.SetActive(false);
        T component = root.AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            var go = new GameObject(field.Name);
            var row = new GameObject("Row");
            row.transform.SetParent(root.transform);
            new GameObject("Bar").transform.SetParent(row.transform);
            // Each field's object sits under Row/Bar. GameObject fields get the object itself and
            // Component-typed fields get a new component of that type; other fields are left
            // unset.
            go.transform.SetParent(row.transform.GetChild(0));
            if (field.FieldType == typeof(GameObject))
                field.SetValue(component, go);
            else if (typeof(Component).IsAssignableFrom(field.FieldType))
                field.SetValue(component, go.AddComponent(field.FieldType));
        }
        root.SetActive(true);
        return component;
    }

    /// <summary>
    /// The menu's shop panel, entered; it shows the equipped heavy weapon.
    /// </summary>
    static ShopGoodsInfo Panel()
    {
        Open(Signal.S_Exit);
        // The goods loader is created before the panel and shop UI, and two frames pass before the
        // shop is entered.
        new GameObject("Goods").AddComponent<AllGoodsLoader>();
        ShopGoodsInfo info = Scene<ShopGoodsInfo>();
        ShopUI shop = Scene<ShopUI>();
        Frames(2);
        shop.EnterShop();
        Frames(1);
        return info;
    }

    [Fact]
    public void ShopPanelShowsGoodsAndBuysAndEquipsWithConfirmation()
    {
        ShopGoodsInfo info = Panel();
        ShopUI shop = UnityEngine.Object.FindObjectOfType<ShopUI>();
        // Not signed in, the panel shows the offline title.
        Assert.True(shop.OfflineTitle.activeSelf);
        Assert.False(shop.OfflineMode.activeSelf);
        // The panel opens on the equipped Carbine, which is already owned.
        Assert.Equal("Carbine", info.Title.text);
        Assert.True(info.AlreadyHave.activeSelf);

        // Signed in, the confirmation reads the price label to check the balance.
        PlayerBinaryDataManager.PlayerData.UserName = PlayerBinaryDataManager.PlayerData.PlayerPass = "shopper";
        Singleton<GameSparksServices>.GetInstance().Register();
        Assert.True(Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow);
        PlayerBinaryDataManager.Data.Coins = 2000;
        // S_Next moves the panel to the SCAR-H, which is not owned, so its buy button shows.
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.S_Next);
        Assert.Equal("SCAR-H", info.Title.text);
        Assert.True(info.BuyButton.activeSelf);
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.S_BuyThisItem);
        Frames(1);
        // Confirming buys it for 1500 of the 2000 coins. S_EquipThisItem then makes it the heavy
        // weapon.
        Click("OkButton");
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.S_EquipThisItem);
        Assert.Equal(500, Shop.GetBalance());
        Assert.False(info.BuyButton.activeSelf);
        Assert.Equal("weapon_ar_scarh", PlayerBinaryDataManager.WeaponsData.HeavyWeapon);
    }

    [Fact]
    public void ShopPanelSwitchedOffAndOnOpensOneConfirmation()
    {
        ShopGoodsInfo info = Panel();
        info.gameObject.SetActive(false);
        // Toggling the panel must not leave two subscriptions; one buy signal opens exactly one
        // confirmation.
        info.gameObject.SetActive(true);
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.S_BuyThisItem);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Canvas>(), c => c.name == "ShopConfirm");
    }

    [Fact]
    public void ShopPanelGoneWithItsSceneHearsNoLaterPurchase()
    {
        ShopGoodsInfo old = Panel();
        UnityEngine.Object.Destroy(old.gameObject);
        // Destroy takes effect at the end of the frame, so one frame passes before the later
        // purchase.
        Frames(1);
        PlayerBinaryDataManager.Data.Coins = 2000;
        Shop.Purchase("weapon_ar_scarh", null, null);
        // The destroyed panel's balance label keeps "0" after the later purchase.
        Assert.Equal("0", old.Balance.text);
    }

    [Fact]
    public void ShopPanelBuyScopeOpensTheFirstScopeForSale()
    {
        ShopGoodsInfo info = Panel();
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.S_BuyScope);
        // S_BuyScope moves the panel to the first scope for sale, with a back button to return.
        Assert.Equal("CP70301", info.Title.text);
        Assert.True(info.BackButton.activeSelf);
    }

    [Fact]
    public void ShopPanelListsABoughtScopeWithItsIcon()
    {
        PlayerBinaryDataManager.Data.Goods.Add("scope_acog");
        // The bought acog is the last sight option and has an icon.
        Dropdown.OptionData acog = Panel().SightsDropdown.options.Last();
        Assert.Equal("acog", acog.text);
        Assert.NotNull(acog.image);
    }

    [Fact]
    public void ShopPanelListsABoughtScopeWhoseIconIsNoSprite()
    {
        PlayerBinaryDataManager.Data.Goods.Add("scope_acog");
        ShopGoodsInfo info = Panel();
        // The acog's icon is replaced with an SVG asset, not a sprite. Reloading the info must
        // still list the scope by name.
        UnityEngine.Object.FindObjectOfType<AllGoodsLoader>().Goods.Single(g => g.SKU == "scope_acog").Icon2D = ScriptableObject.CreateInstance<SVGImporter.SVGAsset>();
        info.LoadInfo("defaultHeavyWeapon");
        Assert.Equal("acog", info.SightsDropdown.options.Last().text);
    }

    [Fact]
    public void ShopPanelShowsASavedBuiltInSightAndBuyScopeKeepsTheWeaponShown()
    {
        Open(Signal.S_Exit);
        // The carbine as a scene may hold it, with the built-in iron sight after none.
        Weapon carbine = Shop.LoadShopItems().Single(i => i.SKU == "defaultHeavyWeapon").ItemObject;
        carbine.Sights.Insert(1, new Weapon.Sight { Type = Weapon.SightType.iron });
        PlayerBinaryDataManager.WeaponsData.SetSight("defaultHeavyWeapon", (int)Weapon.SightType.iron);
        // The saved iron sight is option 1, after none.
        Assert.Equal(1, Panel().SightsDropdown.value);
        // The iron sight has no shop page: buy-scope keeps the carbine shown.
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.S_BuyScope);
        // The carbine's parent stays active after S_BuyScope.
        Assert.True(carbine.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void LoadWeaponsBuildsTheSavedWeaponsWithOnlyOwnedAttachments()
    {
        PlayerBinaryDataManager.WeaponsData.HeavyWeapon = "weapon_ar_scarh";
        PlayerBinaryDataManager.WeaponsData.SetGrenadeLaucher("weapon_ar_scarh", true);
        PlayerBinaryDataManager.WeaponsData.SetSilencer("weapon_ar_scarh", true);
        // The grenade launcher is owned but the silencer is not. The SCAR-H gets the launcher, and
        // the asserts below fix its loudness and clip.
        PlayerBinaryDataManager.Data.Goods.Add("attachment_grenade_launcher");
        Weapon[] weapons = Singleton<LoadWeapons>.GetInstance().Load();

        // Slot order: light weapon, the saved heavy weapon, a medkit, then an entry holding 3
        // rounds.
        Assert.Equal(Weapon._Slot.LightWeapon, weapons[0].Slot);
        Assert.Equal("SCAR-H", weapons[1].WeaponName);
        Assert.Equal(Weapon._Slot.HeavyWeapon, weapons[1].Slot);
        Assert.True(weapons[1].HasGrenade);
        Assert.Equal(70f, weapons[1].Loudness);
        Assert.Equal(20, weapons[1].Clip);
        Assert.IsType<Weapon_Medkit>(weapons[2]);
        Assert.Equal(3, weapons[3].Ammo);
    }
}
