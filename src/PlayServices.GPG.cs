/*
 * Wraps Google Play Games sign-in. It activates the platform with a default configuration,
 * authenticates, signs out and fetches a server auth code. The status and token of the last
 * successful request are kept in public fields; a failed sign-in or request passes null.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GPGHelper : Singleton<GPGHelper>
{
	public string Token;
	/// <summary>
	/// Stays Canceled until a server auth code request succeeds; failed requests leave it
	/// unchanged.
	/// </summary>
	public CommonStatusCodes code = CommonStatusCodes.Canceled;

    public bool IsConnected()
    {
        if (PlayGamesPlatform.Instance == null)
            return false;
        else
            return PlayGamesPlatform.Instance.IsAuthenticated();
    }

    public void InitializeGPG()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .Build();

        // Enable debugging output (recommended)
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;

        // Activate the Play Games platform.
        PlayGamesPlatform.Activate();
    }

    public void Login(System.Action<bool> onConnected)
    {
        PlayGamesPlatform.Instance.Authenticate(onConnected);
    }

    public void Logout()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

	public void GetAuthToken(Action<string> onTokenReceived){
		if (PlayGamesPlatform.Instance == null)
		{
			InitializeGPG();
		}
		// The auth code is requested once authentication has succeeded; a failed sign-in passes
		// null to onTokenReceived.
		if (!PlayGamesPlatform.Instance.IsAuthenticated())
		{
			Login(success => { if (success) GetAuthToken(onTokenReceived); else if (onTokenReceived != null) onTokenReceived(null); });
			return;
		}
		
		PlayGamesPlatform.Instance.GetServerAuthCode(
		(status, authCode) => 
		{
			// Only Success stores the token; other statuses pass null to onTokenReceived.
			if(status == CommonStatusCodes.Success)
			{
				code = CommonStatusCodes.Success;
				Token = authCode;
				if(onTokenReceived!=null){
					onTokenReceived(Token);
				}
			}
			else if(onTokenReceived!=null)
				onTokenReceived(null);
		});
	}

}
