/*
 * Tells level scripts and interaction targets when gameplay is ready: once the player root
 * (tagged Player) is in the scene and its Agent_Human has initialised, PlayerGO holds the root and
 * isLoaded turns true.
 */
using UnityEngine;

public class LoadGameplayComponent : Singleton<LoadGameplayComponent>
{
    public bool isLoaded;
    public GameObject PlayerGO;

    void Update()
    {
        if (isLoaded) return;
        PlayerGO = GameObject.FindGameObjectWithTag("Player");
        isLoaded = PlayerGO != null && PlayerGO.GetComponentInChildren<Agent_Human>().isInited;
    }
}
