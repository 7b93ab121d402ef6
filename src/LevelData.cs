/*
 * A serializable save record for one level. It holds a completion flag, a star count that defaults
 * to -1, and a list of checkpoints. Each checkpoint stores the player's health, weapons, clip and
 * reserve ammo, consumables and collected item names at that point.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelData
{
    [Serializable]
    public class Checkpoint
    {
        public int CheckpointID = -1;
        public int Health = 100;
        public IAPid LightWeapon = IAPid.defaultLightWeapon;
        public int LightWeaponAmmoInClip = 17;
        public int Medkits;
        public int Grenades;
        public int Batteries;
        public IAPid HeavyWeapon = IAPid.defaultHeavyWeapon;
        public int HeavyWeaponAmmoInClip;
        public int HeavyWeaponAmmo;
        public bool hasExtraWeapon;
        public IAPid ExtraWeapon;
        public int ExtraWeaponAmmoInClip;
        public int ExtraWeaponAmmo;
        public List<string> CollectedItems = new List<string>();
    }

    public bool isCompleted;
    public List<LevelData.Checkpoint> Checkpoints = new List<LevelData.Checkpoint>();
    public int Stars = -1;
}
