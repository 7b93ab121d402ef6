/*
 * Hand grenades. Like the medkit, the stock lives in PlayerBinaryDataManager: Ammo reads and writes
 * the saved count, so grenades rewarded on the menu or during play can be thrown, and each throw
 * spends one.
 */
using UnityEngine;

public class Weapon_Grenade : Weapon
{
    public override int Ammo
    {
        get { return PlayerBinaryDataManager.WeaponsData.Grenades; }
        set
        {
            PlayerBinaryDataManager.WeaponsData.Grenades = value;
            PlayerBinaryDataManager.SaveBinaryPrefs();
            if (onAmmoChanged != null) onAmmoChanged();
        }
    }

    protected override void Fire() { if (Ammo > 0) FireNow(); }
    protected override void AnimateStatAmmo() { Ammo--; }
    protected override void ReloadIfEmpty() { }
}
