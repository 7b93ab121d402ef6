/*
 * Weapon's firing: shots, the clip and spare ammo, reloading and collecting ammo.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class Weapon
{
    [SerializeField] private int clip;
    [SerializeField] private int ammo;

    public int Clip
    {
        get { return clip; }
        set
        {
            clip = value;
            if (onClipChanged != null) onClipChanged();
        }
    }

    public virtual int Ammo
    {
        get { return ammo; }
        set
        {
            ammo = value;
            if (onAmmoChanged != null) onAmmoChanged();
        }
    }

    private bool initialized;

    void Awake()
    {
        if (!initialized)
        {
            initialized = true;
            Init();
        }
    }

    public void StartFire()
    {
        isFiring = true;
        Fire();
    }

    public void EndFire()
    {
        isFiring = false;
    }

    public void Reload()
    {
    }

    public void AnimatorRewind()
    {
    }

    public void _CollectAmmo(int id)
    {
    }

    protected virtual void Init() { }
    protected virtual void Fire() { }
    protected virtual void FireNow() { }
    protected virtual void AnimateStatAmmo() { }
    protected virtual void ReloadAnimation() { }
    protected virtual void ReloadIfEmpty() { }
    protected virtual void OnAmmoCollected() { }
    protected virtual void LoadAmmoIntoClip(int count, int AmmoDecrement) { }
}
