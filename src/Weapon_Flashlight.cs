/*
 * Drives a battery-powered light. FlashlightOn enables the Light and starts the Battery coroutine.
 * Battery moves any picked-up Ammo into Clip, drains one unit per second, refreshes the charge
 * bar, and calls FlashlightOff when Clip reaches zero. isFiring is the on/off flag that makes both
 * switches do nothing when repeated, and FlashlightOff stops every coroutine on this component.
 * The inherited clip, reload and firing hooks are left empty.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;


//***********
// Flashlight
//***********

public class Weapon_Flashlight : Weapon
{
    public Light Flashlight;
    public Image Progressbar;

    public void FlashlightOn()
    {
        // Returning early keeps a second call from starting a second drain coroutine.
        if (isFiring) return;

        isFiring = true;
        Flashlight.enabled = true;

        // Coroutines cannot start on an inactive or disabled behaviour, so in that case the light
        // is lit but not drained.
        if (isActiveAndEnabled)
            StartCoroutine(Battery());
    }

    public void FlashlightOff()
    {
        if (!isFiring) return;

        isFiring = false;
        Flashlight.enabled = false;
        StopAllCoroutines();
    }


    private IEnumerator Battery()
    {
        if (Ammo > 0)
        {
            // Batteries picked up are merged into Clip, capped at ClipSize. For example, Clip 80
            // plus Ammo 50 gives 100, and the other 30 are discarded because Ammo is zeroed.
            Clip = Mathf.Clamp(Clip + Ammo, 0, ClipSize);
            Ammo = 0;
        }

        while (Clip > 0)
        {
            // Repeated on every tick so batteries collected while the light is on are folded in
            // too.
            if (Ammo > 0)
            {
                Clip = Mathf.Clamp(Clip + Ammo, 0, ClipSize);
                Ammo = 0;
            }

            yield return new WaitForSeconds(1f);
            // With the Infinity ammo type Clip never drops, so the loop only ends through
            // FlashlightOff.
            if (CollectableClipID != AmmoType.Infinity) Clip--;

            OnAmmoCollected();
        }

        FlashlightOff();
    }

    protected override void OnAmmoCollected()
    {
        // The bar's parent object is hidden once both Ammo and Clip are empty.
        Progressbar.transform.parent.gameObject.SetActive(Ammo + Clip > 0);
        // Fraction of full charge. With ClipSize 100 and MaxClips 1 from Init, a Clip of 40 fills
        // 0.4 of the bar.
        Progressbar.fillAmount = (Ammo + Clip) / (float)(ClipSize * MaxClips);
    }

    protected override void LoadAmmoIntoClip(int count, int AmmoDecrement) { }
    protected override void Init()
    {
        CollectableClipID = AmmoType.Batteries;
        ClipSize = 100;
        MaxClips = 1;
        OnAmmoCollected();
    }

    public override void CalculateWeaponParameters() { }
    protected override void AnimateStatAmmo() { }
    protected override void ReloadAnimation() { }
    protected override void FireNow() { }
    protected override void ReloadIfEmpty() { }
}
