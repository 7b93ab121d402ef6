/*
 * Serializable weapon records and an asset listing them; each record carries naming, ballistic,
 * firing, magazine, reload and weight values, an IAPid SKU and a description.
 */
using System;
using System.Collections.Generic;
using static Weapon;
using UnityEngine;

[Serializable]
public class WeaponItem {
	public string Name;
	public string Country;
	public float Caliber;
	public float ProjectileWeight;
	public float Range;
	public float BaseDamage;
	public WeaponClassType Type;
	public int RPM;
	public int ClipSize;
	public int ClipCount;
	public float ReloadTime;
	public float Weight;
	public IAPid SKU;
	public string Description;
}

[CreateAssetMenu]
public class WeaponItemList : ScriptableObject {
	public List<WeaponItem> WeaponList;
}
