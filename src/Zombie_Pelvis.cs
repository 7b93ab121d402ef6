/*
 * Pelvis hit zone. It passes hit damage straight to the agent and never rolls for a blow-off, and
 * an explosion deals damage equal to the agent's current health.
 */
using UnityEngine;


//************
// Zombie pelvis
//************

public class Zombie_Pelvis : Zombie_Damager
{
    public override void Hit(int damage)
    {
        Agent.TakeDamage(damage);
    }

    public override void Explosion(Vector3 position)
    {
        Agent.TakeDamage(Agent.Health);
    }
}
