using UnityEngine;

public class UIManager : MonoBehaviour
{
    public static void SetSprite(GameObject ui) { }
}
