/*
 * Holds the background sprite of the end-of-game screens; SetSprite puts it on a screen's Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public Sprite Background;

    public static void SetSprite(GameObject ui)
    {
        UIManager manager = FindObjectOfType<UIManager>();
        Image image = ui.GetComponent<Image>();
        if (manager != null && image != null) image.sprite = manager.Background;
    }
}
