/*
 * Zooms the main camera in and out for the weapon in hand: twice with open sights, four times
 * through the scope saved for the weapon (optical, cp70301, pdp2st or acog).
 */
using UnityEngine;

public class ZoomControl : Singleton<ZoomControl>
{
    public Weapon CurrentWeapon;
    public float FieldOfView = 60f;

    private bool zoomed;

    public void ZoomToggle()
    {
        if (zoomed)
        {
            ZoomOut();
            return;
        }
        zoomed = true;
        Weapon.SightType sight = (Weapon.SightType)PlayerBinaryDataManager.WeaponsData.GetSight(CurrentWeapon.GoogleIAPKey.ToString());
        Camera.main.fieldOfView = FieldOfView / (sight == Weapon.SightType.optical || sight > Weapon.SightType.iron ? 4f : 2f);
    }

    public void ZoomOut()
    {
        zoomed = false;
        Camera.main.fieldOfView = FieldOfView;
    }
}
