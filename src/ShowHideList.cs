/*
 * Activates every object in ToShow and then deactivates every object in ToHide, in Awake, in Start
 * or when ShowHide is called; null or empty arrays are skipped.
 */
using UnityEngine;

public class ShowHideList : MonoBehaviour
{
    public GameObject[] ToShow;
    public GameObject[] ToHide;
    public bool ShowHideOnAwake;
    public bool ShowHideOnStart;

    void Awake()
    {
        if (ShowHideOnAwake)
        {
            // Show runs before Hide, so an object listed in both arrays ends up inactive.
            Show();
            Hide();
        }
    }

    void Start()
    {
        if (ShowHideOnStart)
        {
            Show();
            Hide();
        }
    }

    public void ShowHide()
    {
        Show();
        Hide();
    }

    void Show()
    {
        if (ToShow == null || ToShow.Length == 0) return;
        foreach (GameObject g in ToShow)
        {
            g.SetActive(true);
        }
    }
    void Hide()
    {
        if (ToHide == null || ToHide.Length == 0) return;
        foreach (GameObject g in ToHide)
        {
            g.SetActive(false);
        }
    }
}
