/*
 * Torso hit zone. Non-melee hits roll for a body blow, every hit deepens the blood tint on all of
 * the zombie's materials, and the damage goes to the agent. A body blow, whether from a roll or
 * from an explosion, kills the zombie outright.
 */
using UnityEngine;


//***********
// Zombie body
//***********

public class Zombie_Body : Zombie_Damager
{
    private const int BaseChanse = 3;
    private const int DamageMultiplier = 1;

    public PhysicMaterial Blow;

    public override void Hit(int damage)
    {
        // Without this check every melee hit would blow the body apart, because GetShootOff
        // returns true for melee.
        if (Player.CurrentWeapon.WeaponClass != Weapon.WeaponClassType.Melee)
        {
            if (GetShootOff(damage * DamageMultiplier, this))
                BodyBlow();
        }

        foreach (Material material in Agent.ZombieMaterials)
        {
            Vector4 v = material.GetVector("_BloodColor");
            // The tint grows by damage/10 per hit and is clamped at 1.07. A 25-damage hit adds
            // 2.5, which on its own already exceeds the cap.
            v.x += (damage / 10f);
            v.x = Mathf.Clamp(v.x, 0f, 1.07f);

            material.SetVector("_BloodColor", v);
        }

        Agent.TakeDamage(damage * DamageMultiplier);
    }

    public override void Explosion(Vector3 position)
    {
        BodyBlow();
    }

    private void BodyBlow()
    {
        Singleton<EffectManager>.GetInstance()
            .InstantiateEffect(Blow, transform.position + transform.up * 0.5f, transform.up);

        transform.localScale = Epsilon;

        Agent.Die();
    }
}
