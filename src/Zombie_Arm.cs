/*
 * Arm hit zone. A hit may shoot the arm off through the chance roll in Zombie_Damager, then always
 * passes the full damage to the zombie and counts an arm shot.
 */
using UnityEngine;


//***********
// Zombie arm
//***********

public class Zombie_Arm : Zombie_Damager
{
    private const int BaseChanse = 30;
    private const int DamageMultiplier = 1;

    public PhysicMaterial ShootOffEffect;
    public PhysicMaterial Blow;

    public override void Hit(int damage)
    {
        if (GetShootOff(damage * DamageMultiplier, this))
            ArmBlow();
        Agent.TakeDamage(damage * DamageMultiplier);
        Singleton<StatisticsManager>.GetInstance().ArmShots++;
    }

    public override void Explosion(Vector3 position)
    {
        transform.localScale = Epsilon;
    }

    /// <summary>
    /// Spawns a stump effect parented to the body and a loose blow effect, then shrinks the arm to
    /// Epsilon so it vanishes while its transform stays in place.
    /// </summary>
    private void ArmBlow()
    {
        Singleton<EffectManager>.GetInstance()
            .InstantiateEffect(ShootOffEffect, transform.position - transform.up * 0.2f, transform.up, transform.parent);
        Singleton<EffectManager>.GetInstance()
            .InstantiateEffect(Blow, transform.position, transform.up);

        transform.localScale = Epsilon;
    }
}
