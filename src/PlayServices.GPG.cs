/*
 * Wraps Google Play Games sign-in. It activates the platform with a default configuration,
 * authenticates, signs out and fetches a server auth code. The status and token of the last
 * successful request are kept in public fields.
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
		// Authentication is started with no callback and is not awaited before the auth code is
		// requested.
		if (!PlayGamesPlatform.Instance.IsAuthenticated())
			Login(null);
		
		PlayGamesPlatform.Instance.GetServerAuthCode(
		(codes, s) => 
		{
			// Only Success stores the token and calls onTokenReceived; other statuses are ignored.
			if(codes == CommonStatusCodes.Success)
			{
				code = CommonStatusCodes.Success;
				Token = s;
				if(onTokenReceived!=null){
					onTokenReceived(Token);
				}
			}
		});
	}

}
