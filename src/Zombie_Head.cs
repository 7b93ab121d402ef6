/*
 * Head hit zone. A hit may blow the head off through the shared roll. Any hit not from a
 * projectile weapon kills the zombie outright, while projectile hits deal normal damage. Every hit
 * counts a headshot.
 */
using UnityEngine;


//***********
// Zombie head
//***********

public class Zombie_Head : Zombie_Damager
{
    private const int BaseChanse = 80;
    private const int DamageMultiplier = 1;

    public PhysicMaterial HeadBlowEffect;
    public PhysicMaterial ShootOffEffect;

    public override void Hit(int damage)
    {
        if (GetShootOff(damage * DamageMultiplier, this))
            HeadBlow();

        if (Player.CurrentWeapon.WeaponClass == Weapon.WeaponClassType.Projectile) Agent.TakeDamage(damage);
        else Agent.Die();
        Singleton<StatisticsManager>.GetInstance().HeadShots++;
    }

    public override void Explosion(Vector3 position)
    {
        transform.localScale = Epsilon;
    }

    /// <summary>
    /// Spawns a neck effect parented to the body and a burst slightly above the head, then hides
    /// the head at Epsilon scale.
    /// </summary>
    private void HeadBlow()
    {
        Singleton<EffectManager>.GetInstance()
            .InstantiateEffect(ShootOffEffect, transform.position - transform.up * 0.2f, transform.up, transform.parent);
        Singleton<EffectManager>.GetInstance()
            .InstantiateEffect(HeadBlowEffect, transform.position + transform.up * 0.2f, transform.up);

        transform.localScale = Epsilon;
    }
}
