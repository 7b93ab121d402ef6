/*
 * Builds the player's weapons from the shipped weapon data and the saved choices: the light and
 * heavy weapons, the medkit and the grenade. A prefab registered in Resources under the SKU is
 * used when there is one; otherwise the weapon is a plain GameObject with the Weapon component.
 */
using System;
using UnityEngine;

public class LoadWeapons : Singleton<LoadWeapons>
{
    public Weapon[] Load()
    {
        Weapon medkit = Make<Weapon_Medkit>("medkit", Holder());
        medkit.CollectableClipID = -1;
        Weapon grenade = Make<Weapon_Grenade>("grenade", Holder());
        grenade.CollectableClipID = 9;
        return new[]
        {
            LoadWeaponForce(PlayerBinaryDataManager.WeaponsData.LightWeapon),
            LoadWeaponForce(PlayerBinaryDataManager.WeaponsData.HeavyWeapon),
            medkit,
            grenade,
        };
    }

    /// <summary>
    /// The weapon of the SKU with its saved sight and attachments, clip and spare ammo full.
    /// </summary>
    public Weapon LoadWeaponForce(string sku)
    {
        Weapon weapon = Make<Weapon>(sku, Holder());
        weapon.CollectableClipID = weapon.WeaponClass == Weapon.WeaponClassType.Pistol ? Weapon.AmmoType.None : 1;
        weapon.Clip = weapon.ClipSize;
        weapon.Ammo = weapon.ClipSize * weapon.MaxClips;
        return weapon;
    }

    static Transform Holder()
    {
        Agent_Human player = FindObjectOfType<Agent_Human>();
        return player != null ? player.transform : null;
    }

    /// <summary>
    /// A weapon of the SKU under parent, its stats from the data and the saved choices.
    /// </summary>
    public static Weapon Make<T>(string sku, Transform parent) where T : Weapon
    {
        GameObject prefab = Resources.Load<GameObject>(sku);
        GameObject go = prefab != null ? Instantiate(prefab, parent) : new GameObject(sku);
        if (prefab == null)
            go.transform.SetParent(parent);
        Weapon weapon = go.GetComponent<Weapon>() ?? go.AddComponent<T>();
        IAPid id;
        if (Enum.TryParse(sku, out id))
            weapon.GoogleIAPKey = id;
        weapon.LoadCSVData(sku);
        weapon.WeaponShopIcon = weapon.WeaponShopIcon ?? Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        weapon.LoadExtra();
        weapon.CalculateWeaponParameters();
        weapon.SetSlot();
        return weapon;
    }
}
