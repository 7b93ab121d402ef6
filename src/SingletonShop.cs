/*
 * Holder of the one shop of each kind. Shops are plain objects, not scene components.
 */
public class SingletonShop<T> where T : class, new()
{
    private static T instance;

    public static T GetInstance()
    {
        if (instance == null)
            instance = new T();
        return instance;
    }
}
