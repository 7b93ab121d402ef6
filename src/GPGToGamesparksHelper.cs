/*
 * Links the player's Google Play Games account to the signed-in GameSparks player, so what was
 * bought under Google Play follows him: Google sign-in, server auth code, then GooglePlayConnect.
 */
using GameSparks.Api.Requests;
using GooglePlayGames;
using UnityEngine;

public class GPGToGamesparksHelper : Singleton<GPGToGamesparksHelper>
{
    public void TransferPurchases()
    {
        Singleton<GPGHelper>.GetInstance().GetAuthToken(token =>
            new GooglePlayConnectRequest()
                .SetCode(token)
                .SetDisplayName(PlayGamesPlatform.Instance.GetUserDisplayName())
                .SetDoNotLinkToCurrentPlayer(false)
                .Send(r => Singleton<Dispather>.GetInstance().Logger.WriteLog(r.HasErrors ? r.Errors.JSON : "Google Play linked")));
    }
}
