/*
 * Base of every weapon the player carries: its shop and battle stats, the clip and spare ammo, the
 * attachments and sights it can take, and firing and reloading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Weapon : MonoBehaviour
{
    public enum WeaponClassType { None, Melee, Pistol, SMG, AssaultRifle, SniperRifle, Shotgun, Mashinegun, Projectile, Attachment }
    public enum _Slot { None, LightWeapon, HeavyWeapon }
    public enum AttachmentType { Silencer, Laser, GrenadeLauncher }
    public enum SightType { _undefined, none, normal, optical, iron, cp70301, pdp2st, acog }

    /// <summary>
    /// Ids of the ammo a weapon collects. None is infinite ammo, and so is Infinity; the other ids
    /// are those of the pickups: -2 batteries, -1 medkits, 1 heavy ammo, 9 grenades.
    /// </summary>
    public static class AmmoType
    {
        public const int None = 0;
        public const int Infinity = None;
        public const int Batteries = -2;
    }

    [Serializable]
    public class Attachment
    {
        public AttachmentType Type;
        public GameObject AttachmentObject;
    }

    [Serializable]
    public class Sight
    {
        public SightType Type;
    }

    public string WeaponName;
    public WeaponClassType WeaponClass;
    public _Slot Slot;
    public Sprite WeaponShopIcon;
    public UnityEngine.Object WeaponIcon;
    public IAPid GoogleIAPKey;
    public float Caliber;
    public float Spread;
    public float FireRate;
    public float ReloadTime;
    public float Weight;
    public int ClipSize;
    public int MaxClips;
    public int BaseDamage;
    public float MaxRange;
    public float Loudness;
    public bool HasGrenade;
    public bool isFiring;
    public bool Reloading;
    public int CollectableClipID = AmmoType.None;
    public List<Attachment> Attachments = new List<Attachment>();
    public List<Sight> Sights = new List<Sight>();

    public Action onClipChanged;
    public Action onAmmoChanged;
    public Action OutOfAmmo;

    private float baseSpread, baseLoudness, baseWeight;
    private SightType sight;
    private bool silencer, laser, launcher;

    private static Dictionary<string, string[]> data;

    /// <summary>
    /// The row of the shipped weapon and shop data (Resources/Weapons.csv) for a SKU, or null.
    /// Columns: SKU, Name, Class, Caliber, Range, BaseDamage, RPM, ClipSize, ClipCount, ReloadTime,
    /// Weight, Spread, Loudness, Sights, Attachments, Price, Currency, Value.
    /// </summary>
    public static string[] Data(string sku)
    {
        if (data == null)
        {
            data = new Dictionary<string, string[]>();
            foreach (string line in Resources.Load<TextAsset>("Weapons").text.Split('\n'))
            {
                string[] row = line.Trim().Split(',');
                if (row.Length >= 18)
                    data[row[0]] = row;
            }
        }
        string[] found;
        return data.TryGetValue(sku, out found) ? found : null;
    }

    private static float ParseFloat(string value)
    {
        return value.Length == 0 ? 0f : float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Fills the stats from the shipped data row of this weapon's SKU (GoogleIAPKey).
    /// </summary>
    public void LoadCSVData()
    {
        LoadCSVData(GoogleIAPKey.ToString());
    }

    public void LoadCSVData(string sku)
    {
        string[] row = Data(sku);
        if (row == null)
            return;
        WeaponName = row[1];
        WeaponClass = (WeaponClassType)Enum.Parse(typeof(WeaponClassType), row[2]);
        Caliber = ParseFloat(row[3]);
        MaxRange = ParseFloat(row[4]);
        BaseDamage = (int)ParseFloat(row[5]);
        FireRate = ParseFloat(row[6]);
        ClipSize = (int)ParseFloat(row[7]);
        MaxClips = (int)ParseFloat(row[8]);
        ReloadTime = ParseFloat(row[9]);
        baseWeight = ParseFloat(row[10]);
        baseSpread = ParseFloat(row[11]);
        baseLoudness = ParseFloat(row[12]);
        if (Sights.Count == 0)
            foreach (string type in row[13].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                Sights.Add(new Sight { Type = (SightType)Enum.Parse(typeof(SightType), type) });
        if (Attachments.Count == 0)
            foreach (string type in row[14].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                Attachments.Add(new Attachment { Type = (AttachmentType)Enum.Parse(typeof(AttachmentType), type) });
        CalculateWeaponParameters();
    }

    /// <summary>
    /// Takes the player's saved sight and attachment choices for this weapon and shows the chosen
    /// attachment models.
    /// </summary>
    public void LoadExtra()
    {
        string sku = GoogleIAPKey.ToString();
        IShop shop = Singleton<Dispather>.GetInstance().Shop;
        sight = (SightType)Math.Max(0, PlayerBinaryDataManager.WeaponsData.GetSight(sku));
        silencer = PlayerBinaryDataManager.WeaponsData.GetSilencer(sku) && shop.CheckIAP(IAPid.attachment_silencer.ToString());
        laser = PlayerBinaryDataManager.WeaponsData.GetLaser(sku) && shop.CheckIAP(IAPid.attachment_laser_pointer.ToString());
        launcher = PlayerBinaryDataManager.WeaponsData.GetGrenadeLaucher(sku) && shop.CheckIAP(IAPid.attachment_grenade_launcher.ToString());
        foreach (Attachment attachment in Attachments)
            if (attachment.AttachmentObject != null)
                attachment.AttachmentObject.SetActive(Has(attachment.Type));
    }

    private bool Has(AttachmentType type)
    {
        bool on = type == AttachmentType.Silencer ? silencer : type == AttachmentType.Laser ? laser : launcher;
        return on && Attachments.Exists(a => a.Type == type);
    }

    /// <summary>
    /// Battle stats from the base stats and the chosen extras: a laser and an optical scope tighten
    /// the spread, a silencer quietens the shots, a grenade launcher adds its weight and grenades.
    /// </summary>
    public virtual void CalculateWeaponParameters()
    {
        bool scope = sight >= SightType.cp70301 && Sights.Exists(s => s.Type == sight);
        Spread = baseSpread * (Has(AttachmentType.Laser) ? 0.7f : 1f) * (scope ? 0.8f : 1f);
        Loudness = baseLoudness * (Has(AttachmentType.Silencer) ? 0.3f : 1f);
        HasGrenade = Has(AttachmentType.GrenadeLauncher);
        Weight = baseWeight + (HasGrenade ? 1f : 0f);
    }

    /// <summary>
    /// Pistols, SMGs and melee weapons take the light slot; rifles, shotguns, machine guns and
    /// launchers the heavy one; anything else no slot.
    /// </summary>
    public void SetSlot()
    {
        switch (WeaponClass)
        {
            case WeaponClassType.Pistol:
            case WeaponClassType.SMG:
            case WeaponClassType.Melee:
                Slot = _Slot.LightWeapon; break;
            case WeaponClassType.AssaultRifle:
            case WeaponClassType.SniperRifle:
            case WeaponClassType.Shotgun:
            case WeaponClassType.Mashinegun:
            case WeaponClassType.Projectile:
                Slot = _Slot.HeavyWeapon; break;
            default:
                Slot = _Slot.None; break;
        }
    }
}
