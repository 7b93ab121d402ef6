/*
 * Copies one achievement's values straight into its row's UI elements; the lock overlay shows when
 * locked is true, and the unlock date text is empty when no date is passed.
 */
using UnityEngine.UI;
using UnityEngine;

public class AchievementTemplate : MonoBehaviour {

    public Text Name;
    public Text Description;
    public Image Icon;
    public Slider Progress;
    public GameObject Lock;
    public Text UnlockDate;

    public void SetAchievementData (string name, string desc, Sprite icon, float slider, bool locked, string unlockedAt = "")
    {
        Name.text = name;
        Description.text = desc;
        Icon.sprite = icon;
        Progress.value = slider;
        Lock.SetActive(locked);
        UnlockDate.text = unlockedAt;
    }
}
