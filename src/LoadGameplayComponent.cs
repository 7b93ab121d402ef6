/*
 * Tells level scripts and interaction targets when gameplay is ready: once the player root
 * (tagged Player) is in the scene, PlayerGO holds it and isLoaded turns true. The player's own
 * Start has run by the frame after. It lives for the whole run and follows each scene's player.
 */
using UnityEngine;

public class LoadGameplayComponent : Singleton<LoadGameplayComponent>
{
    public bool isLoaded;
    public GameObject PlayerGO;

    void Update()
    {
        // Looks again once the player of an earlier scene is gone.
        if (PlayerGO != null) return;
        PlayerGO = GameObject.FindGameObjectWithTag("Player");
        isLoaded = PlayerGO != null;
    }
}
