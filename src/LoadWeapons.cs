using UnityEngine;

public class LoadWeapons : Singleton<LoadWeapons>
{
    public Weapon[] Load() { return new Weapon[0]; }
    public Weapon LoadWeponForce(string sku) { return null; }
}
