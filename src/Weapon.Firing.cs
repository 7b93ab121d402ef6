/*
 * Weapon's firing: shots along the main camera's view, automatic fire at FireRate (rounds per
 * minute) while the trigger is held, the clip and spare ammo, reloading (a held trigger on an
 * empty clip reloads first, then fires) and collecting ammo.
 * A weapon whose CollectableClipID is AmmoType.None never spends its spare ammo.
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
    private float nextShot;

    void Awake()
    {
        if (!initialized)
        {
            initialized = true;
            Init();
        }
    }

    void Update()
    {
        // Automatic fire: the held trigger fires again every 60 / FireRate seconds.
        if (isFiring && FireRate > 0 && Time.time >= nextShot) Shot();
    }

    void OnDisable()
    {
        // A weapon put away stops its reload with it.
        Reloading = false;
    }

    public void StartFire()
    {
        isFiring = true;
        if (Time.time >= nextShot) Shot();
    }

    public void EndFire()
    {
        isFiring = false;
    }

    private void Shot()
    {
        nextShot = Time.time + (FireRate > 0 ? 60f / FireRate : 0f);
        Fire();
    }

    public void Reload()
    {
        if (Reloading || Clip >= ClipSize || (Ammo <= 0 && CollectableClipID != AmmoType.None) || !isActiveAndEnabled) return;
        StartCoroutine(Reloader());
    }

    private IEnumerator Reloader()
    {
        Reloading = true;
        ReloadAnimation();
        yield return new WaitForSeconds(ReloadTime);
        // Cleared meanwhile when the weapon was put away: the reload is cancelled.
        if (!Reloading) yield break;
        Reloading = false;
        int count = CollectableClipID == AmmoType.None ? ClipSize - Clip : Mathf.Min(ClipSize - Clip, Ammo);
        LoadAmmoIntoClip(count, CollectableClipID == AmmoType.None ? 0 : count);
        // A trigger still held fires as soon as the clip is in.
        if (isFiring) Shot();
    }

    public void AnimatorRewind()
    {
        Animator animator = GetComponentInChildren<Animator>(true);
        if (animator != null) animator.Rebind();
    }

    public void _CollectAmmo(int id)
    {
        if (id != CollectableClipID) return;
        Ammo = Mathf.Min(Ammo + ClipSize, ClipSize * MaxClips);
        OnAmmoCollected();
    }

    private void Trigger(string name)
    {
        Animator animator = GetComponentInChildren<Animator>();
        if (animator != null) animator.SetTrigger(name);
    }

    protected virtual void Init() { }

    protected virtual void Fire()
    {
        if (Reloading) return;
        if (Clip > 0) FireNow();
        else ReloadIfEmpty();
    }

    protected virtual void FireNow()
    {
        Transform view = Camera.main.transform;
        RaycastHit hit;
        if (Physics.Raycast(view.position, view.forward, out hit, MaxRange))
            hit.collider.SendMessage("Hit", BaseDamage, SendMessageOptions.DontRequireReceiver);
        AnimateStatAmmo();
        if (Clip <= 0 && Ammo <= 0 && CollectableClipID != AmmoType.None && OutOfAmmo != null) OutOfAmmo();
        ReloadIfEmpty();
    }

    protected virtual void AnimateStatAmmo()
    {
        Clip--;
        Trigger("Fire");
    }

    protected virtual void ReloadAnimation() { Trigger("Reload"); }

    protected virtual void ReloadIfEmpty()
    {
        if (Clip <= 0) Reload();
    }

    protected virtual void OnAmmoCollected() { }

    protected virtual void LoadAmmoIntoClip(int count, int AmmoDecrement)
    {
        Ammo -= AmmoDecrement;
        Clip += count;
    }
}
