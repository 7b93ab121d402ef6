/*
 * On contact with a collider tagged Player, sends the main camera AddExtraWeapon with the weapon's
 * enum name and AddExtraWeaponClip with the clip count. It then deactivates itself, so each crate
 * is picked up only once.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.Purchasing;

public class WeaponCrate : MonoBehaviour
{
    public IAPid Weapon;
    public int AmmoClips;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // For weapon_mg_l86a1 the crate does nothing and stays active.
            if (Weapon == IAPid.weapon_mg_l86a1) return;
            Camera.main.SendMessage("AddExtraWeapon",Weapon.ToString());
            Camera.main.SendMessage("AddExtraWeaponClip", AmmoClips);
            gameObject.SetActive(false);
        }
    }
}
