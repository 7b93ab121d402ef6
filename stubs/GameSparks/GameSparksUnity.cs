// Stand-in for the GameSparks SDK (a game's server): the GameSparksUnity scene component that starts the SDK.
using GameSparks.Core;
using UnityEngine;

public class GameSparksUnity : MonoBehaviour
{
    void Start()
    {
        if (GS.GameSparksAvailable != null)
        {
            GS.GameSparksAvailable(GS.Available);
        }
    }
}
