/*
 * Creates a child marker at the renderer's bounds center on Start. When an enemy with health above
 * zero and no current or eat target enters the trigger, it hands that enemy the marker and
 * switches its unit to eating.
 */
using UnityEngine;

public class EatTarget : MonoBehaviour
{
    private GameObject Target;
    void Start()
    {
        Target = new GameObject();
        Target.transform.position = GetComponent<Renderer>().bounds.center;
        Target.transform.parent = transform;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            AI_Agent_Enemy enemy = other.GetComponentInParent<AI_Agent_Enemy>();
            if (enemy.Health > 0 && enemy.CurrentTarget == null && enemy.EatTarget == null)
            {
                enemy.EatTarget = Target;
                enemy.GetUnit().SetEat();
            }
        }
    }
}
