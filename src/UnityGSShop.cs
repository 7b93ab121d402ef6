/*
 * The shop the game uses: the Unity Purchasing shop, its balance and goods kept with the player's
 * saved data.
 */
public class UnityGSShop : UnityShop
{
}
