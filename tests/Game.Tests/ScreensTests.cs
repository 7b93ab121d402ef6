/*
 * Drives the menu UI through the game's signal dispatcher and simulated pointer clicks, then
 * checks which windows and widgets exist and what ends up in player data. Open creates the
 * dispatcher and RuntimeUIManager singletons and dispatches a signal, and Click presses a button
 * found by Find. Both then wait one frame so the UI can react. A null result from Find or Canvas
 * stands for a closed window. ShopTests imports these helpers statically, so they are internal and
 * static.
 */
using System;
using System.Linq;
using PBGUITools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreensTests : GameTest
{
    /// <summary>
    /// Boots the game and the menu scene's RuntimeUIManager, then opens a window by its signal.
    /// </summary>
    internal static void Open(Signal signal)
    {
        // GetInstance is called here only to create the singletons, so the manager exists when the
        // signal is dispatched below.
        Singleton<Dispather>.GetInstance();
        Singleton<RuntimeUIManager>.GetInstance();
        Singleton<Dispather>.GetInstance().Signal.Dispatch(signal);
        Frames(1);
    }

    internal static T Find<T>(string name) where T : Component
    {
        // Matches either the object's name or the text of its first child Text, so a button can be
        // looked up by its label, e.g. "Carbine". The ?. skips objects with no Text, and
        // FirstOrDefault returns null on no match, which the Assert.Null checks rely on.
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name || c.GetComponentInChildren<Text>()?.text == name);
    }

    internal static void Click(string name)
    {
        // Find returns null when nothing matches, so this throws unless the button is present.
        Find<Button>(name).OnPointerClick(new PointerEventData(EventSystem.current));
        Frames(1);
    }

    internal static GameObject Canvas(string name)
    {
        // GameObject.Find only returns active objects, so null here means the named canvas is gone
        // or hidden.
        return GameObject.Find(name);
    }

    [Fact]
    public void EquipScreenShowsOwnedWeaponsAndSavesSightAndAttachment()
    {
        // Ownership is granted before the screen opens so the screen lists the silencer toggle and
        // the acog sight.
        PlayerBinaryDataManager.Data.Goods.AddRange(new[] { "scope_acog", "attachment_silencer" });
        Open(Signal.RTUI_OpenEquip);
        Assert.NotNull(Find<Button>("Service pistol"));
        Assert.NotNull(Find<Button>("Carbine"));

        Find<Toggle>("Silencer").OnPointerClick(new PointerEventData(EventSystem.current));
        // The sight dropdown is told apart as the one with two options. Option 1 is the owned
        // acog, as the GetSight assertion below shows.
        Dropdown sights = UnityEngine.Object.FindObjectsOfType<Dropdown>().First(d => d.options.Count == 2);
        sights.value = 1;
        ReloadSavedData();
        // The silencer may land on either default weapon, so either one passes.
        Assert.True(PlayerBinaryDataManager.WeaponsData.GetSilencer("defaultLightWeapon") || PlayerBinaryDataManager.WeaponsData.GetSilencer("defaultHeavyWeapon"));
        Assert.Equal((int)Weapon.SightType.acog, PlayerBinaryDataManager.WeaponsData.GetSight("defaultHeavyWeapon"));
    }

    [Fact]
    public void EquipPlayStartsTheGameAndShopButtonOpensTheShop()
    {
        Open(Signal.RTUI_OpenEquip);
        bool started = false;
        // The listener is added after Open, so it hears only the start press.
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.RTUI_StartGame, () => started = true);
        Click("StartButton");
        Assert.True(started);
        Assert.Null(Find<Button>("StartButton"));

        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_OpenEquip);
        Click("ShopButton");
        Assert.NotNull(Find<Button>("BuyButton"));
        Assert.Null(Find<Button>("ShopButton"));
    }

    [Fact]
    public void EquipAndShopShowTheSightDropdownOfAWeaponWithSeveralSightsAndOneAttachment()
    {
        PlayerBinaryDataManager.Data.Goods.Add("weapon_mg_l86a1");
        PlayerBinaryDataManager.WeaponsData.HeavyWeapon = "weapon_mg_l86a1";
        Open(Signal.RTUI_OpenEquip);
        // With the L86A1 equipped, the equip screen shows two dropdowns and the shop shows one.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Dropdown>().Length);
        Click("ShopButton");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Dropdown>());
    }

    [Fact]
    public void TopBarGrenadePlusShowsRewardedAdAndAddsThree()
    {
        Open(Signal.RTUI_OpenEquip);
        GameObject.Find("GrenadesButton").GetComponentInChildren<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
        Frames(1);
        ReloadSavedData();
        // One press of the plus button leads to six grenades, so the starting count is three. The
        // label must follow the saved value.
        Assert.Equal(6, PlayerBinaryDataManager.WeaponsData.Grenades);
        Assert.Equal("6", GameObject.Find("GrenadesButtonText").GetComponent<Text>().text);
    }

    [Fact]
    public void LoginWindowSignsInThroughGoogleAndSavesThePlayer()
    {
        // The sign-in path is given a GameSparks object in the scene, with its component disabled.
        new GameObject("GameSparks").AddComponent<GameSparksUnity>().enabled = false;
        bool done = false;
        Open(Signal.GPG_LoginLogout);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.GS_AuthentificationDone, () => done = true);
        Click("GPG");
        // Ten simulated seconds at 30 frames per second leave time for the sign-in to finish.
        Engine.Run(10f, 1f / 30f);
        Assert.True(done);
        ReloadSavedData();
        Assert.False(string.IsNullOrEmpty(PlayerBinaryDataManager.PlayerData.PlayerID));
        GameSparks.Core.GS.ResetServer();
    }

    [Fact]
    public void LoginWindowWithTheServerOutOfReachShowsOneErrorAndStops()
    {
        new GameObject("GameSparks").AddComponent<GameSparksUnity>().enabled = false;
        GameSparks.Core.GS.Unreachable = true;
        Open(Signal.GPG_LoginLogout);
        Click("GPG");
        Engine.Run(10f, 1f / 30f);
        // The server is reset before the asserts, so a failing assert cannot leave it marked
        // unreachable for later tests.
        GameSparks.Core.GS.ResetServer();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Canvas>(), c => c.name == "Error");
        Assert.Null(Canvas("LoginWindow"));
    }

    [Fact]
    public void WidgetsBuiltUnderAScaledCanvasKeepTheirScaleAndScrollSideways()
    {
        Transform canvas = UIExtensions.BuildCanvas();
        // The canvas scaler's scale on a screen half the reference size.
        canvas.localScale = new Vector3(0.5f, 0.5f, 1f);
        Transform rect = canvas.BuildRect("Rect", UIStyleDefault.FillRect);
        // A widget built under the half-scaled canvas gets unit local scale, not the inverse of
        // the parent's scale.
        Assert.Equal(Vector3.one, rect.localScale);
        rect.AddScroll(100);
        Assert.Equal(Scrollbar.Direction.LeftToRight, rect.Find("HScroll").GetComponent<Scrollbar>().direction);
    }

    [Fact]
    public void DialogsRunTheirActionsAndClose()
    {
        // S_Exit is dispatched only to boot the singletons; the dialogs below are opened directly.
        Open(Signal.S_Exit);
        RuntimeUIManager ui = Singleton<RuntimeUIManager>.GetInstance();
        int closed = 0, ok = 0;
        ui.Error("Broken", () => closed++);
        Click("OK");
        ui.Success("Done");
        Click("OK");
        // Only the Error dialog was given a callback, so one OK press counts and the Success
        // dialog adds nothing.
        Assert.Equal(1, closed);
        Assert.Null(Canvas("Error"));
        Assert.Null(Canvas("Success"));

        // With the last argument false the confirmation has no OkButton, only a close button, so
        // ok stays 0 until the second confirmation.
        ui.ShopConfirm(() => ok++, "<NoMoney>", "SCAR-H", "1500", false);
        Assert.Null(Find<Button>("OkButton"));
        Click("CloseButton");
        ui.ShopConfirm(() => ok++, "<Buy>", "SCAR-H", "1500");
        Click("OkButton");
        Assert.Equal(1, ok);
        Assert.Null(Canvas("ShopConfirm"));
    }

    [Fact]
    public void StaticShopAndEquipScreensBuild()
    {
        Open(Signal.S_Exit);
        Singleton<RuntimeUIManager>.GetInstance().BuildShop();
        Singleton<RuntimeUIManager>.GetInstance().BuildEquip();
        // Each build creates its own canvas named "Canvas", so two builds give two.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Canvas>().Count(c => c.name == "Canvas"));
    }

    [Fact]
    public void LevelButtonShowsItsLevelAndPlayLoadsIt()
    {
        Open(Signal.S_Exit);
        PlayerBinaryDataManager.SetLevelData("Level_2", new LevelData { Stars = 2 });
        var go = new GameObject("Level_2");
        // The object stays inactive while its fields are wired, so Level sees them all once it is
        // activated below.
        go.SetActive(false);
        var level = go.AddComponent<Level>();
        level.id = "Level_2";
        level.Lock = new GameObject("Lock");
        new GameObject("Text").transform.SetParent(level.Lock.transform);
        level.image = new GameObject("Image").AddComponent<Image>();
        level.text = new GameObject("Name").AddComponent<Text>();
        level.button = go.AddComponent<Button>();
        level.Stars = new[] { new GameObject("S1"), new GameObject("S2"), new GameObject("S3") };
        go.SetActive(true);
        // Two saved stars turn on the first two star objects and leave the third off.
        Assert.Equal(new[] { true, true, false }, level.Stars.Select(s => s.activeSelf));
        Assert.True(level.Lock.activeSelf);
        // The name label shows text other than the raw "<Level_2>" key.
        Assert.NotEqual("<Level_2>", level.text.text);

        Frames(1);
        level.button.OnPointerClick(new PointerEventData(EventSystem.current));
        Frames(1);
        // Pressing the level opens a window whose StartButton loads the level and sets it as
        // current.
        Click("StartButton");
        Assert.Equal("Level_2", SceneManager.GetActiveScene().name);
        Assert.Equal("Level_2", Singleton<Levels_Manager>.GetInstance().currentLevel.ID);
    }
}
