public class UnityGSShop : UnityShop
{
}
