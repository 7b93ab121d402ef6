/*
 * Base class for runtime UI windows. Create adds the window component to a new, optionally
 * parented GameObject and calls Construct right away. RemoveAllWindows calls Destruct on every
 * active window found.
 */
using UnityEngine;

public abstract class RuntimeMonoUI : MonoBehaviour {

    public abstract void Construct();
    public abstract void Destruct();

    public static GameObject Create<T>(string objectName, Transform parent) where T : RuntimeMonoUI {
        var go = new GameObject(objectName);
        if (parent != null) {
            go.transform.SetParent(parent);
        }
        var window = go.AddComponent<T>();
        window.Construct();
        return go;
    }

    public static void RemoveAllWindows() {

        var windows = FindObjectsOfType<RuntimeMonoUI>();

        foreach( var window in windows ) {
            window.Destruct();
        }
    }
}
