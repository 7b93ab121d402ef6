/*
 * Leg hit zone. Damage is tripled before both the blow-off roll and the agent's TakeDamage, and
 * each hit counts a leg shot. Blowing a leg off lowers the LegsCount of this zombie's entry in
 * NewAI.AIUnits, found through AIUnitId.
 */
using UnityEngine;

//************
// Zombie legs
//************

public class Zombie_Leg : Zombie_Damager
{
    private const int BaseChanse = 30;
    private const int DamageMultiplier = 3;
    public PhysicMaterial ShootOffEffect;
    public PhysicMaterial Blow;

    public override void Hit(int damage)
    {
        // The tripled value also feeds the overkill test, so a 10-damage hit counts as 30 there.
        if (GetShootOff(damage * DamageMultiplier, this))
            LegBlow();
        Agent.TakeDamage(damage * DamageMultiplier);
        Singleton<StatisticsManager>.GetInstance().LegShots++;
    }

    public override void Explosion(Vector3 position)
    {
        transform.localScale = Epsilon;
    }

    private void LegBlow()
    {
        // A zombie with one leg left keeps it unless its unit allows shooting the second leg. The
        // count is lowered only when the leg is actually hidden.
        if (Singleton<NewAI>.GetInstance().AIUnits[AIUnitId].LegsCount == 1
            && !Singleton<NewAI>.GetInstance().AIUnits[AIUnitId].CanShootSecondLeg)
            return;

        Singleton<NewAI>.GetInstance().AIUnits[AIUnitId].LegsCount--;

        Singleton<EffectManager>.GetInstance()
            .InstantiateEffect(ShootOffEffect, transform.position - transform.up * 0.2f, transform.up, transform.parent);
        Singleton<EffectManager>.GetInstance()
            .InstantiateEffect(Blow, transform.position, transform.up);

        transform.localScale = Epsilon;
    }
}
