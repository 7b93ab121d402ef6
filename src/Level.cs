/*
 * A level button. Each time it is enabled, it shows the level's icon, localized name, earned stars
 * and lock state, taken from Levels_Manager and the saved LevelData. A click opens the equipment
 * screen and subscribes LoadLevel to RTUI_StartGame. LoadLevel unsubscribes itself, clears the
 * level's checkpoint and loads the level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour
{

    [Header("Parameters")]
    public String id;
    [Header("Components")]
    public GameObject Lock;
    public Image image;
    public Text text;
    public Button button;
    public GameObject[] Stars;

    void OnEnable()
    {
        SetLevelData();
    }

    void Start()
    {
        button.onClick.AddListener(() => 
        {
            Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_OpenEquip);
            Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.RTUI_StartGame, LoadLevel);
        });
    }

    public void SetLevelData()
    {
        Levels_Manager.Level level = Singleton<Levels_Manager>.GetInstance().GetLevelByID(id);
        LevelData data = PlayerBinaryDataManager.GetLevelData(id);

        image.sprite = level.Icon ?? image.sprite;
        text.text = Singleton<LocalizationManager>.GetInstance().Localize(level.Name);
        int starValue = data.Stars;
        for (int i = 0; i < Stars.Length; i++)
        {
            // Star i shows when Stars is at least i + 1, so the default -1 and a value of 0 show
            // none, and 2 shows the first two.
            Stars[i].SetActive(starValue - 1 >= i);
        }

        // The lock shows when the level names an unlock level that is not yet completed. A Locked
        // level forces the lock on and hides its Text child instead.
        Lock.SetActive(!String.IsNullOrEmpty(level.UnlockID) && !PlayerBinaryDataManager.GetLevelData(level.UnlockID).isCompleted);
        if(level.Locked)
        {
            Lock.SetActive(true);
            Lock.transform.FindChild("Text").gameObject.SetActive(false);
        }
        else
        {
            Lock.transform.FindChild("Text").gameObject.SetActive(true);
        }
    }

    public void LoadLevel()
    {
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.RTUI_StartGame, LoadLevel);
        Singleton<Levels_Manager>.GetInstance().ClearCheckpoint(id);
        Singleton<Levels_Manager>.GetInstance().LoadLevel(id);
    }

}
