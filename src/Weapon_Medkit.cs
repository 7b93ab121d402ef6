/*
 * Heals the owning player from a medkit stock that lives in PlayerBinaryDataManager rather than in
 * the weapon. Ammo reads and writes that saved count, Fire spends one only when any remain, and
 * AnimateStatAmmo applies the heal, plays a sound and refreshes the UI. BaseDamage is reused as
 * the heal amount.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

//***********
// Medkit
//***********

public class Weapon_Medkit : Weapon
{
    private Agent_Human Player;

    /// <summary>
    /// Every write saves the binary prefs and raises onAmmoChanged, so each medkit used or gained
    /// is stored at once.
    /// </summary>
    public override int Ammo
    {
        get { return PlayerBinaryDataManager.WeaponsData.Medkits; }
        set
        {
            PlayerBinaryDataManager.WeaponsData.Medkits = value;
            PlayerBinaryDataManager.SaveBinaryPrefs();
            if (onAmmoChanged != null) onAmmoChanged();
        }
    }

    protected override void Init()
    {
        // The null-coalescing keeps an already found player, so the parent lookup runs only while
        // Player is null.
        Player = Player ?? GetComponentInParent<Agent_Human>();
        BaseDamage = 100;
    }

    public override void CalculateWeaponParameters() { }
    protected override void ReloadAnimation() { }
    protected override void Fire() { if (Ammo > 0) FireNow(); }
    protected override void FireNow()
    {
        AnimateStatAmmo();
        EndFire();
    }

    protected override void LoadAmmoIntoClip(int count, int AmmoDecrement) { }
    protected override void ReloadIfEmpty() { }

    protected override void AnimateStatAmmo()
    {
        Debug.Log("Medkit Use");
        Ammo--;

        // Covers a use that happens before Init has set Player.
        if (Player == null) Init();
        Camera.main.SendMessage("PlaySound", "Medkit_use");

        // At or above full health, a medkit adds a flat 20 beyond the cap. Otherwise it heals
        // BaseDamage clamped to BaseHealth; for example, 30 of 100 becomes min(130, 100) = 100.
        if (Player.Health >= Player.BaseHealth)
        {
            Debug.Log("Overheal");
            Player.Health += 20;
            Singleton<MessageBox>.GetInstance()
                .ShowMessage(Singleton<LocalizationManager>.GetInstance().Localize("<Overheal>"), MessageBox.MessageType.Info, 2f, 0.3f);
        }
        else
        {
            Debug.Log("Heal");
            Player.Health = Mathf.Clamp(Player.Health + BaseDamage, 0, Player.BaseHealth);
            Debug.Log(Player.Health);
        }

        PlayerBinaryDataManager.UpdateUI();
    }

    protected override void OnAmmoCollected() { PlayerBinaryDataManager.UpdateUI(); }
}
