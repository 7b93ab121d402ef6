/*
 * Forwards TakeDamage and Hit messages received by this object to Destination; a Destination
 * without such a method raises no error.
 */
using UnityEngine;

public class Sender : MonoBehaviour
{
    public GameObject Destination;
    void TakeDamage(int DamageValue)
    {
		Destination.SendMessage("TakeDamage", DamageValue, SendMessageOptions.DontRequireReceiver);
    }
	void Hit(int damage)
    {
        Destination.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
    }
}
