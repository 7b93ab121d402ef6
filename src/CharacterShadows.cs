/*
 * A character's blob shadow, shown only where the device has the memory for it.
 */
using UnityEngine;

public class CharacterShadows : MonoBehaviour
{
    public GameObject Shadow;

    public void Init()
    {
        Shadow.SetActive(!Singleton<GraphicsOptimizer>.GetInstance().hasLowMemory);
    }
}
