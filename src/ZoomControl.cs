using UnityEngine;

public class ZoomControl : Singleton<ZoomControl>
{
    public Weapon CurrentWeapon;

    public void ZoomToggle() { }
    public void ZoomOut() { }
}
