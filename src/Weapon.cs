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

    public void LoadCSVData()
    {
    }

    public void LoadExtra()
    {
    }

    public virtual void CalculateWeaponParameters()
    {
    }

    public void SetSlot()
    {
    }

}
