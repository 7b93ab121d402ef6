using UnityEngine;

public class GPGToGamesparksHelper : Singleton<GPGToGamesparksHelper>
{
    public void TransferPurchases() { }
}
