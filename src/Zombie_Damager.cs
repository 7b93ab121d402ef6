/*
 * Base for a zombie's hit zones. Init finds the owning AI_Agent_Enemy and adds a kinematic
 * Rigidbody, and OnEnable restores the scale and waits for the agent's AI id. Subclasses route
 * hits through Hit and Explosion. GetShootOff decides whether a part is blown off: a first switch
 * picks a base percentage by part and weapon class, and a second switch scales it by weapon class.
 * The result is a roll under that percentage, or a hit that overwhelms the agent's health. A part
 * is hidden by scaling it to Epsilon, which OnEnable undoes when the zombie is reused.
 */
using System.Collections;
using UnityEngine;

public abstract class Zombie_Damager : MonoBehaviour
{
    protected AI_Agent_Enemy Agent;
    protected Agent_Human Player;
    protected int AIUnitId;
    /// <summary>
    /// Near-zero scale that hides a blown-off part while it stays in the hierarchy.
    /// </summary>
    protected Vector3 Epsilon = new Vector3(0.00001f, 0.00001f, 0.00001f);
    /// <summary>
    /// Scale restored in OnEnable; Init sets it to one, so parts are treated as having unit local
    /// scale.
    /// </summary>
    protected Vector3 ScaleCache;
    /// <summary>
    /// Percentage set by GetShootOff and compared with a roll from 0 to 100.
    /// </summary>
    protected int ShootOffChanse;

    public void Init()
    {
        // Searches inactive parents too; index 0 is the nearest agent, and at least one must
        // exist.
        Agent = transform.GetComponentsInParent<AI_Agent_Enemy>(true)[0];
        ScaleCache = Vector3.one;

        // Kinematic, so the added body is not moved by physics forces or gravity.
        var body = gameObject.AddComponent<Rigidbody>();
        body.isKinematic = true;
    }

    public abstract void Hit(int damage);

    public abstract void Explosion(Vector3 position);

    private void OnEnable()
    {
        // Player is read from the main camera each time the part is enabled; with no main camera
        // it keeps its previous value.
        if (Camera.main != null) Player = Camera.main.GetComponent<Agent_Human>();

        transform.localScale = ScaleCache;
        if (isActiveAndEnabled) StartCoroutine(GetAIid());
    }

    /// <summary>
    /// Polls every frame until the agent exists and has a non-negative NewAIid, which Zombie_Leg
    /// then uses to index NewAI.AIUnits.
    /// </summary>
    private IEnumerator GetAIid()
    {
        while (Agent == null || Agent.NewAIid < 0) yield return null;
        AIUnitId = Agent.NewAIid;
    }

    protected bool GetShootOff(int damage, Zombie_Damager damager)
    {
        if (Player != null)
        {
            // The pelvis is never blown off, projectile weapons never blow parts off, and sniper
            // rifles and melee always do.
            if (damager is Zombie_Pelvis) return false;
            if (Player.CurrentWeapon.WeaponClass == Weapon.WeaponClassType.Projectile) return false;
            if (Player.CurrentWeapon.WeaponClass == Weapon.WeaponClassType.SniperRifle ||
                Player.CurrentWeapon.WeaponClass == Weapon.WeaponClassType.Melee) return true;

            // Base chances per part and weapon class; a machinegun always takes arms and legs, and
            // both machinegun and shotgun always take heads.
            if (damager is Zombie_Arm)
                switch (Player.CurrentWeapon.WeaponClass)
                {
                    case Weapon.WeaponClassType.AssaultRifle:
                        ShootOffChanse = 60;
                        break;
                    case Weapon.WeaponClassType.Shotgun:
                        ShootOffChanse = 15;
                        break;
                    case Weapon.WeaponClassType.Mashinegun:
                        return true;
                    case Weapon.WeaponClassType.SMG:
                        ShootOffChanse = 5;
                        break;
                    case Weapon.WeaponClassType.Pistol:
                        ShootOffChanse = 10;
                        // The pistol chance grows with the square of Caliber over 100, at least
                        // times 1. For example, Caliber 15 gives (int)(225/100) = 2, so an arm
                        // chance of 20 goes into the second scaling.
                        ShootOffChanse *= Mathf.Max((int)(Player.CurrentWeapon.Caliber * Player.CurrentWeapon.Caliber / 100f), 1);
                        break;
                }

            if (damager is Zombie_Leg)
                switch (Player.CurrentWeapon.WeaponClass)
                {
                    case Weapon.WeaponClassType.AssaultRifle:
                        ShootOffChanse = 45;
                        break;
                    case Weapon.WeaponClassType.Shotgun:
                        ShootOffChanse = 10;
                        break;
                    case Weapon.WeaponClassType.Mashinegun:
                        return true;
                    case Weapon.WeaponClassType.SMG:
                        ShootOffChanse = 5;
                        break;
                    case Weapon.WeaponClassType.Pistol:
                        ShootOffChanse = 5;
                        ShootOffChanse *= Mathf.Max((int)(Player.CurrentWeapon.Caliber * Player.CurrentWeapon.Caliber / 100f), 1);
                        break;
                }

            if (damager is Zombie_Body)
                switch (Player.CurrentWeapon.WeaponClass)
                {
                    case Weapon.WeaponClassType.AssaultRifle:
                        ShootOffChanse = 5;
                        break;
                    case Weapon.WeaponClassType.Shotgun:
                        ShootOffChanse = 25;
                        break;
                    case Weapon.WeaponClassType.Mashinegun:
                        ShootOffChanse = 60;
                        break;
                    case Weapon.WeaponClassType.SMG:
                        return false;
                    case Weapon.WeaponClassType.Pistol:
                        return false;
                }

            if (damager is Zombie_Head)
                switch (Player.CurrentWeapon.WeaponClass)
                {
                    case Weapon.WeaponClassType.AssaultRifle:
                        ShootOffChanse = 80;
                        break;
                    case Weapon.WeaponClassType.Shotgun:
                        return true;
                    case Weapon.WeaponClassType.Mashinegun:
                        return true;
                    case Weapon.WeaponClassType.SMG:
                        ShootOffChanse = 10;
                        break;
                    case Weapon.WeaponClassType.Pistol:
                        ShootOffChanse = 25;
                        ShootOffChanse *= Mathf.Max((int)(Player.CurrentWeapon.Caliber * Player.CurrentWeapon.Caliber / 100f), 1);
                        break;
                }
        }

        // Second scaling by weapon class. An assault-rifle arm hit goes from 60 to 120, above any
        // roll from 0 to 100, and a machinegun body hit goes from 60 to 180. An SMG leg chance of
        // 5 becomes 5/4 = 1 by integer division. The pistol caliber factor is applied again here,
        // so the Caliber 15 arm chance goes from 20 to 40.
        switch (Player.CurrentWeapon.WeaponClass)
        {
            case Weapon.WeaponClassType.AssaultRifle:
                ShootOffChanse *= 2;
                break;
            case Weapon.WeaponClassType.Shotgun:
                ShootOffChanse *= 1;
                break;
            case Weapon.WeaponClassType.Mashinegun:
                ShootOffChanse *= 3;
                break;
            case Weapon.WeaponClassType.SMG:
                ShootOffChanse = ShootOffChanse / 4;
                break;
            case Weapon.WeaponClassType.Pistol:
                ShootOffChanse *= Mathf.Max((int)(Player.CurrentWeapon.Caliber * Player.CurrentWeapon.Caliber / 100f), 1);
                break;
            case Weapon.WeaponClassType.SniperRifle:
                return true;
            case Weapon.WeaponClassType.Melee:
                return true;
            case Weapon.WeaponClassType.Projectile:
                return false;
        }

        // A hit also blows the part off when damage exceeds four times the agent's remaining
        // health. For example, with 20 health, 81 damage qualifies because 81 - 60 = 21 > 20.
        return Utils.RandomRange(0, 100) < ShootOffChanse || damage - Agent.Health * 3 > Agent.Health;
    }
}
