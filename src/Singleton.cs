/*
 * Base of the game's services. GetInstance returns the live instance: the one already in the scene,
 * or else a new GameObject named after T that holds the component and lives for the whole run.
 * Whenever an instance is taken up it runs the subclass's own InitOnAwake, if it has one.
 */
using System.Reflection;
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T GetInstance()
    {
        if (instance == null)
        {
            instance = (T)FindObjectOfType(typeof(T));
            if (instance == null)
            {
                // Made here, it is a service of the whole run; one found in the scene stays with it.
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
                DontDestroyOnLoad(instance.gameObject);
            }

            // Stored before InitOnAwake, so components it builds can already reach the instance.
            MethodInfo init = typeof(T).GetMethod("InitOnAwake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (init != null)
                init.Invoke(instance, null);
        }
        return instance;
    }
}
