/// <summary>
/// Shop goods and coin packs; each name is the SKU string of the store.
/// </summary>
public enum IAPid
{
    defaultLightWeapon,
    defaultHeavyWeapon,
    weapon_ar_scarh,
    weapon_mg_l86a1,
    scope_acog,
    scope_cp70301,
    scope_pdp2st,
    attachment_silencer,
    attachment_laser_pointer,
    attachment_grenade_launcher,
    currency_lite_pack,
    currency_standart_pack,
    currency_medium_pack,
    currency_big_pack,
    currency_mega_pack,
    currency_ultra_pack,
}
