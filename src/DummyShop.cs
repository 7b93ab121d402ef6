public class DummyShop : UnityShop
{
}
