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
        base.Dispose();
    }

    void Log(string condition, string stack, LogType type)
    {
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
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The player as a level scene holds it: a root tagged Player that moves, the main camera under
    /// it with Agent_Human and the flashlight, and the HUD and end screens wired.
    /// </summary>
    static Agent_Human Player()
    {
        var root = new GameObject("Player") { tag = "Player" };
        root.AddComponent<CharacterController>();
        root.AddComponent<Rigidbody>();
        root.AddComponent<CharacterMoveAndLook>();
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.SetActive(false);
        cam.transform.SetParent(root.transform);
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        cam.AddComponent<CameraSounds>();
        new GameObject("GunCamera") { tag = "GunCamera" }.transform.SetParent(cam.transform);
        var light = new GameObject("Flashlight");
        light.SetActive(false);
        light.transform.SetParent(cam.transform);
        var flashlight = light.AddComponent<Weapon_Flashlight>();
        flashlight.Flashlight = light.AddComponent<Light>();
        flashlight.Progressbar = Ui<Image>("Bar", new GameObject("Battery").transform);
        light.SetActive(true);

        var p = cam.AddComponent<Agent_Human>();
        p.Gloves = new Material((Shader)null);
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
        foreach (var ui in new[] { p.DieUI, p.GameOverUI, p.EndGameUI, p.LevelCompleteUI, p.Statistics }) ui.SetActive(false);
        p.GrenadeIcon = new GameObject("GrenadeIcon");
        p.GrenadeLauncherIcon = new GameObject("LauncherIcon");
        cam.SetActive(true);
        Frames(2);
        return p;
    }

    /// <summary>
    /// A zombie standing at the given distance in front of the player (along +z).
    /// </summary>
    static AI_Agent Zombie(float distance)
    {
        var go = new GameObject("Zombie");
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
        Assert.True(Singleton<LoadGameplayComponent>.GetInstance().isLoaded);

        player.StartFire();
        Frames(1);
        player.EndFire();
        Assert.Equal(100 - pistol.BaseDamage, zombie.Health);
        Assert.Equal(pistol.ClipSize - 1, pistol.Clip);

        Input.PressKey(KeyCode.R);
        Engine.Run(pistol.ReloadTime + 0.2f, 1f / 30f);
        Assert.Equal(pistol.ClipSize, pistol.Clip);

        Input.PressKey(KeyCode.E);
        Engine.Run(2, 1f / 30f);
        Assert.Same(player.WeaponSlots[1].SlotWeapon, player.CurrentWeapon);

        player.TakeDamage(60);
        Assert.Equal(40, player.Health);
        player.TakeDamage(60);
        Assert.True(player.DieUI.activeSelf);
        Engine.Run(6, 1f / 30f);
        Assert.True(player.GameOverUI.activeSelf);
        Assert.Empty(errors);
    }
}
