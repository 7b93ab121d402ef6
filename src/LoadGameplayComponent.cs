using UnityEngine;

public class LoadGameplayComponent : Singleton<LoadGameplayComponent>
{
    public bool isLoaded;
    public GameObject PlayerGO;
}
