/// <summary>
/// One shop entry: purchase ids, price and currency, the granted Weapon, and bought and equipped
/// flags.
/// </summary>
public class StoreItem
{
    public IAPid SKUid;
    public string SKU;
    public long ItemPrice;
    public string ItemCurrency;
    public Weapon ItemObject;
    public bool isBuyed;
    public bool isEquiped;
}
