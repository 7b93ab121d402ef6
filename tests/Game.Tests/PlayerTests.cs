/*
 * Tests of the in-level player built as a level scene holds it: shooting, reloading, switching and
 * dying, the movement stick, ammo, flashlight, medkits, grenades, weapon crates, zoom, auto fire
 * and the level end and abort. Each test collects logged errors and exceptions in errors, so a
 * test can assert that a step logged none. The constructor turns keyboard input on so
 * Input.PressKey drives the player. Dispose detaches the log handler and restores
 * DisableKeyboardInput to the mobile-platform setting. Player, Zombie and Gun build the objects,
 * and Engine.Run advances time in fixed steps.
 */
using System.Collections.Generic;
using SVGImporter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    readonly List<string> errors = new List<string>();

    public PlayerTests()
    {
        Application.logMessageReceived += Log;
        InputAxisWrapper.DisableKeyboardInput = false;
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= Log;
        InputAxisWrapper.DisableKeyboardInput = Application.isMobilePlatform;
        base.Dispose();
    }

    void Log(string condition, string stack, LogType type)
    {
        // Only Exception and Error entries are kept, each with its stack, so a failing assert can
        // print what went wrong.
        if (type == LogType.Exception || type == LogType.Error) errors.Add(condition + "\n" + stack);
    }

    /// <summary>
    /// Receives the weapon's Hit the way a zombie's hit zone does and passes it to the agent.
    /// </summary>
    class HitZone : MonoBehaviour
    {
        void Hit(int damage) { GetComponent<AI_Agent>().TakeDamage(damage); }
    }

    static T Ui<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the scene root.
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The player as a level scene holds it: a root tagged Player that moves, the main camera under
    /// it with Agent_Human and the flashlight, and the HUD and end screens wired.
    /// </summary>
    static Agent_Human Player()
    {
        new GameObject("Gameplay").AddComponent<LoadGameplayComponent>();
        var root = new GameObject("Player") { tag = "Player" };
        root.AddComponent<CharacterController>();
        root.AddComponent<Rigidbody>();
        root.AddComponent<CharacterMoveAndLook>();
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        // The camera stays inactive until every Agent_Human field is assigned, so the agent's
        // Awake and OnEnable see a fully wired player when it is activated.
        cam.SetActive(false);
        cam.transform.SetParent(root.transform);
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        cam.AddComponent<CameraSounds>();
        new GameObject("GunCamera") { tag = "GunCamera" }.transform.SetParent(cam.transform);
        var light = new GameObject("Flashlight");
        // The flashlight is wired while inactive, then activated so it starts with its Light and
        // battery bar set.
        light.SetActive(false);
        light.transform.SetParent(cam.transform);
        var flashlight = light.AddComponent<Weapon_Flashlight>();
        flashlight.Flashlight = light.AddComponent<Light>();
        flashlight.Progressbar = Ui<Image>("Bar", new GameObject("Battery").transform);
        light.SetActive(true);

        var p = cam.AddComponent<Agent_Human>();
        p.Gloves = new Material((Shader)null);
        // Two empty slots are filled by the agent itself; later tests read a weapon from each.
        p.WeaponSlots = new List<Agent_Human.WeaponSlot> { new Agent_Human.WeaponSlot(), new Agent_Human.WeaponSlot() };
        p.WeaponCamera = Ui<Camera>("WeaponCamera", cam.transform);
        p.Clip = Ui<Text>("Clip");
        p.Ammo = Ui<Text>("Ammo");
        p.ClipSlider = Ui<Slider>("ClipSlider");
        p.Flashlight = flashlight;
        p.WeaponIcon = Ui<SVGImage>("WeaponIcon");
        Ui<Text>("Name", p.WeaponIcon.transform);
        p.DamageUI = Ui<Image>("Damage").gameObject;
        p.DamageUI.GetComponent<Image>().material = new Material((Shader)null);
        p.DieUI = new GameObject("Die");
        p.GameOverUI = new GameObject("GameOver");
        p.EndGameUI = new GameObject("EndGame");
        p.LevelCompleteUI = new GameObject("LevelComplete");
        p.Statistics = new GameObject("Statistics");
        // Every end screen starts hidden so tests can assert which one a step shows.
        foreach (var ui in new[] { p.DieUI, p.GameOverUI, p.EndGameUI, p.LevelCompleteUI, p.Statistics }) ui.SetActive(false);
        p.GrenadeIcon = new GameObject("GrenadeIcon");
        p.GrenadeLauncherIcon = new GameObject("LauncherIcon");
        cam.SetActive(true);
        // Two frames let Awake, Start and the first Update run before the test acts.
        Frames(2);
        return p;
    }

    /// <summary>
    /// A zombie standing at the given distance in front of the player (along +z).
    /// </summary>
    static AI_Agent Zombie(float distance)
    {
        var go = new GameObject("Zombie");
        // Placed on +z in front of the camera; the BoxCollider is what shots hit, and health
        // starts at 100 in the tests.
        go.transform.position = new Vector3(0, 0, distance);
        go.AddComponent<BoxCollider>();
        go.AddComponent<HitZone>();
        var agent = go.AddComponent<AI_Agent>();
        Frames(1);
        return agent;
    }

    static Weapon Gun(int clip, int ammo, int id = 1)
    {
        var go = new GameObject("Gun");
        // Inactive while its values are set, so the weapon starts with a 3-round clip, 2 spare
        // clips, 10 damage and 1 s reload; clip and ammo override the start state.
        go.SetActive(false);
        var gun = go.AddComponent<Weapon>();
        gun.ClipSize = 3;
        gun.MaxClips = 2;
        gun.FireRate = 600;
        gun.ReloadTime = 1;
        gun.BaseDamage = 10;
        gun.MaxRange = 50;
        gun.CollectableClipID = id;
        gun.Clip = clip;
        gun.Ammo = ammo;
        go.SetActive(true);
        return gun;
    }

    [Fact]
    public void PlayerShootsAZombieReloadsSwitchesAndDiesAtZeroHealth()
    {
        var player = Player();
        var zombie = Zombie(5);
        Weapon pistol = player.CurrentWeapon;
        Assert.True(Singleton<LoadGameplayComponent>.GetInstance().isLoaded, string.Join("\n", errors));

        // One frame of fire hits for BaseDamage, so 100 becomes 90 and one round leaves the clip.
        player.StartFire();
        Frames(1);
        player.EndFire();
        Assert.Equal(100 - pistol.BaseDamage, zombie.Health);
        Assert.Equal(pistol.ClipSize - 1, pistol.Clip);

        Input.PressKey(KeyCode.R);
        // ReloadTime plus a margin lets the reload finish and refill the clip.
        Engine.Run(pistol.ReloadTime + 0.2f, 1f / 30f);
        Assert.Equal(pistol.ClipSize, pistol.Clip);

        Input.PressKey(KeyCode.E);
        Engine.Run(2, 1f / 30f);
        Assert.Same(player.WeaponSlots[1].SlotWeapon, player.CurrentWeapon);

        // 100 - 60 = 40; a second 60 reaches zero, shows DieUI, and GameOverUI follows within 6 s.
        player.TakeDamage(60);
        Assert.Equal(40, player.Health);
        player.TakeDamage(60);
        Assert.True(player.DieUI.activeSelf);
        Engine.Run(6, 1f / 30f);
        Assert.True(player.GameOverUI.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void MovementStickSetsTheAxesThatMoveThePlayer()
    {
        // Keyboard input is off so only the stick sets the axes.
        InputAxisWrapper.DisableKeyboardInput = true;
        var player = Player();
        var stick = Ui<Joystick>("MoveStick");
        stick.Pointer = Ui<RectTransform>("Pointer");
        stick.Joystick_Image = Ui<RectTransform>("Stick");
        Frames(1);

        ((IPointerDownHandler)stick).OnPointerDown(new PointerEventData(null) { position = new Vector2(100, 100) });
        ((IDragHandler)stick).OnDrag(new PointerEventData(null) { position = new Vector2(100, 180) });
        // The drag is straight up from (100,100) to (100,180), so the axes read full vertical and
        // no horizontal.
        Assert.Equal(1f, InputAxisWrapper.Vertical);
        Assert.Equal(0f, InputAxisWrapper.Horizontal);
        Engine.Run(1, 1f / 30f);
        // One second of forward input moves the player's root along +z.
        Assert.InRange(player.transform.parent.position.z, 0.5f, 10f);

        ((IPointerUpHandler)stick).OnPointerUp(new PointerEventData(null));
        // Releasing the stick zeroes the axes and clears LeftTouch.
        Assert.Equal(0f, InputAxisWrapper.Vertical);
        Assert.False(InputAxisWrapper.LeftTouch);
    }

    [Fact]
    public void AutoFireRepeatsAtTheFireRateReloadsAnEmptyClipAndRaisesOutOfAmmoOnce()
    {
        Player();
        var zombie = Zombie(5);
        var gun = Gun(3, 3);
        int outOfAmmo = 0;
        gun.OutOfAmmo += () => outOfAmmo++;

        gun.StartFire();
        // Held fire empties the 3-round clip within 0.25 s: three hits of 10 take the zombie to
        // 70, and the reload starts by itself.
        Engine.Run(0.25f, 0.01f);
        Assert.Equal(0, gun.Clip);
        Assert.True(gun.Reloading);
        gun.StartFire();
        // Firing again during the reload does not shoot, so health stays 70.
        Assert.Equal(70, zombie.Health);

        Engine.Run(1.1f, 0.01f);
        // After the reload the 3 spare rounds are in the clip and Ammo is 0; OutOfAmmo has not
        // fired yet.
        Assert.Equal(new[] { 0, 0 }, new[] { gun.Ammo, outOfAmmo });
        Engine.Run(0.5f, 0.01f);
        gun.EndFire();
        // The still-held fire shoots the refilled clip, 70 to 40, and the empty gun raises
        // OutOfAmmo once.
        Assert.Equal(new[] { 0, 1 }, new[] { gun.Clip, outOfAmmo });
        gun.StartFire();
        Frames(5);
        // Firing with nothing left raises no second OutOfAmmo and deals no damage.
        Assert.Equal(1, outOfAmmo);
        Assert.Equal(40, zombie.Health);
    }

    [Fact]
    public void AWeaponWithoutAmmoTypeNeverSpendsItsAmmoNorRunsOut()
    {
        Player();
        var gun = Gun(1, 0, Weapon.AmmoType.None);
        bool outOfAmmo = false;
        gun.OutOfAmmo += () => outOfAmmo = true;
        gun.StartFire();
        gun.EndFire();
        Engine.Run(1.2f, 0.05f);
        // One shot empties the 1-round clip, the reload refills it to 3 without spending Ammo, and
        // OutOfAmmo never fires.
        Assert.Equal(new[] { 3, 0 }, new[] { gun.Clip, gun.Ammo });
        Assert.False(outOfAmmo);
    }

    [Fact]
    public void AnAmmoPickupAddsAClipOnlyToItsOwnWeaponsUpToTheirMaximum()
    {
        var player = Player();
        Weapon heavy = player.WeaponSlots[1].SlotWeapon;
        Weapon light = player.WeaponSlots[0].SlotWeapon;
        heavy.Ammo = 0;
        int lightAmmo = light.Ammo;
        player.CollectAmmo(heavy.CollectableClipID);
        // One pickup adds one clip to the heavy weapon only; the light weapon's ammo is unchanged.
        Assert.Equal(heavy.ClipSize, heavy.Ammo);
        Assert.Equal(lightAmmo, light.Ammo);
        for (int i = 0; i < heavy.MaxClips + 1; i++) player.CollectAmmo(heavy.CollectableClipID);
        // MaxClips + 1 more pickups stop at ClipSize × MaxClips.
        Assert.Equal(heavy.ClipSize * heavy.MaxClips, heavy.Ammo);
    }

    [Fact]
    public void TheFlashlightDrainsItsBatteryUntilMadeInfinite()
    {
        var player = Player();
        player.CollectAmmo(Weapon.AmmoType.Batteries);
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.G_PlayerFlashlight_Toggle);
        Engine.Run(3.05f, 0.05f);
        // About 3 s switched on drains the battery to 97.
        Assert.Equal(97, player.Flashlight.Clip);

        player.Flashlight.CollectableClipID = Weapon.AmmoType.None;
        Engine.Run(3, 0.05f);
        // With ammo type None the clip stays at 97 and the light stays on.
        Assert.Equal(97, player.Flashlight.Clip);
        Assert.True(player.Flashlight.Flashlight.enabled);
    }

    [Fact]
    public void AMedkitHealsAndCountsDownTheSavedMedkits()
    {
        PlayerBinaryDataManager.WeaponsData.Medkits = 2;
        var player = Player();
        player.TakeDamage(70);
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.G_PlayerUseMedkit);
        Engine.Run(2.5f, 1f / 30f);
        // The medkit heals 30 to 100 within 2.5 s, and the saved count drops from 2 to 1.
        Assert.Equal(100, player.Health);
        ReloadSavedData();
        Assert.Equal(1, PlayerBinaryDataManager.WeaponsData.Medkits);
        Assert.Empty(errors);
    }

    [Fact]
    public void HitsDuringAnOverhealStartNoFurtherDrain()
    {
        var player = Player();
        player.Health = 120;
        player.TakeDamage(5);
        player.TakeDamage(5);
        // 120 - 5 - 5 = 110; 2.5 s later health is 108.
        Assert.Equal(110, player.Health);
        Engine.Run(2.5f, 1f / 30f);
        Assert.Equal(108, player.Health);
    }

    [Fact]
    public void EachThrownGrenadeHitsAndSpendsOneSavedGrenade()
    {
        PlayerBinaryDataManager.WeaponsData.Grenades = 3;
        var player = Player();
        var zombie = Zombie(5);
        Input.PressKey(KeyCode.Space);
        Engine.Run(3, 1f / 30f);
        Assert.True(zombie.Health < 100);
        // One throw damages the zombie, spends one grenade (3 to 2) and hides the grenade object
        // afterwards.
        Assert.Equal(2, player.Grenade.Ammo);
        Assert.False(player.Grenade.gameObject.activeSelf);
        Input.PressKey(KeyCode.Space);
        Engine.Run(3, 1f / 30f);
        Assert.Equal(1, player.Grenade.Ammo);
        player.RewardGrenades();
        // RewardGrenades adds 3 (1 to 4), yet the saved count stays 1.
        Assert.Equal(4, player.Grenade.Ammo);
        ReloadSavedData();
        Assert.Equal(1, PlayerBinaryDataManager.WeaponsData.Grenades);
        Assert.Empty(errors);
    }

    [Fact]
    public void AWeaponCrateGivesAnExtraWeaponThatIsDroppedWhenEmpty()
    {
        var player = Player();
        var crate = new GameObject("Crate").AddComponent<WeaponCrate>();
        crate.Weapon = IAPid.weapon_ar_scarh;
        crate.AmmoClips = 1;
        // The crate is entered by the player's CharacterController as a trigger; after 2 s the
        // crate's weapon is current and the crate is hidden.
        crate.SendMessage("OnTriggerEnter", player.transform.parent.GetComponent<CharacterController>());
        Engine.Run(2, 1f / 30f);
        Weapon extra = player.CurrentWeapon;
        Assert.Equal(IAPid.weapon_ar_scarh, extra.GoogleIAPKey);
        Assert.False(crate.gameObject.activeSelf);

        extra.Clip = 1;
        extra.Ammo = 0;
        player.StartFire();
        Engine.Run(2, 1f / 30f);
        // Emptying the extra weapon drops it: slot 0's weapon is current again and only the two
        // slots remain.
        Assert.Same(player.WeaponSlots[0].SlotWeapon, player.CurrentWeapon);
        Assert.Equal(2, player.WeaponSlots.Count);
        Assert.Empty(errors);
    }

    // The signals outlive the level: the player of the level played before no longer answers them.
    [Fact]
    public void APlayerOfTheLevelPlayedAgainAloneAnswersTheLevelEnd()
    {
        Player();
        Singleton<Levels_Manager>.GetInstance().LoadLevel("Level_1");
        var player = Player();
        // Events from building the two players are cleared, so exactly one "Complete" shows that
        // only the new player answered.
        UnityEngine.Analytics.Analytics.Sent.Clear();
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.G_LevelComplete);
        Engine.Run(7, 1f / 30f);
        Assert.True(player.LevelCompleteUI.activeSelf);
        Assert.Single(UnityEngine.Analytics.Analytics.Sent, e => e.Name == "Complete");
    }

    [Fact]
    public void TheLevelEndCompletesTheLevelAndShowsItsScreen()
    {
        var player = Player();
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.G_LevelComplete);
        Engine.Run(7, 1f / 30f);
        Assert.True(player.LevelCompleteUI.activeSelf);
        // The level is saved as completed and time runs at normal speed again.
        Assert.True(PlayerBinaryDataManager.GetLevelData(Singleton<Levels_Manager>.GetInstance().currentLevel.ID).isCompleted);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ZoomMagnifiesFourTimesThroughASavedScopeAndEndsOnASwitch()
    {
        PlayerBinaryDataManager.WeaponsData.SetSight(IAPid.defaultHeavyWeapon.ToString(), (int)Weapon.SightType.acog);
        var player = Player();
        Input.PressKey(KeyCode.F);
        Frames(1);
        // Default field of view 60 halves to 30 with the current weapon.
        Assert.Equal(30f, Camera.main.fieldOfView);
        Input.PressKey(KeyCode.E);
        Frames(1);
        // Switching weapons ends the zoom, back to 60; after the switch, F through the saved ACOG
        // gives 60 / 4 = 15.
        Assert.Equal(60f, Camera.main.fieldOfView);
        Engine.Run(2, 1f / 30f);
        Input.PressKey(KeyCode.F);
        Frames(1);
        Assert.Equal(15f, Camera.main.fieldOfView);
    }

    [Fact]
    public void AutoFireShootsOnlyWhileAnEnemyIsInView()
    {
        PlayerBinaryDataManager.SettingsData.AutoFire = true;
        var player = Player();
        var zombie = Zombie(5);
        // Ten frames with the zombie on layer 0 deal no damage.
        Frames(10);
        Assert.Equal(100, zombie.Health);
        // Moving the zombie to layer 11 starts auto fire within a frame; moving it back stops it.
        zombie.gameObject.layer = 11;
        Frames(1);
        Assert.True(zombie.Health < 100);
        zombie.gameObject.layer = 0;
        Frames(1);
        Assert.False(player.CurrentWeapon.isFiring);
    }

    [Fact]
    public void AfterAnAbortTheEndScreenShowsAndDamageIsIgnored()
    {
        var player = Player();
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.G_PlayerAbortGame);
        Assert.True(player.EndGameUI.activeSelf);
        // The abort shows the end screen and turns input off; 150 damage afterwards leaves health
        // at 100.
        Assert.False(InputAxisWrapper.EnableInput);
        player.TakeDamage(150);
        Assert.Equal(100, player.Health);
    }
}
