// Stand-in for the Google Play Games plugin (sign-in): the platform, signing in the local player of this machine.
using System;
using System.Security.Cryptography;
using System.Text;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    // The local player is the operating-system user; his player id and server auth code are
    // derived from that name, so they are stable across runs on the same machine.
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        bool authenticated;

        public static bool DebugLogEnabled;

        PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public void SignOut()
        {
            authenticated = false;
        }

        public string GetUserDisplayName()
        {
            return authenticated ? Environment.UserName : string.Empty;
        }

        public string GetUserId()
        {
            return authenticated ? "g" + Digest("player:" + Environment.UserName).Substring(0, 20) : "0";
        }

        public void GetServerAuthCode(Action<CommonStatusCodes, string> callback)
        {
            if (authenticated)
            {
                callback(CommonStatusCodes.Success, "4/" + Digest("code:" + GetUserId()));
            }
            else
            {
                callback(CommonStatusCodes.SignInRequired, null);
            }
        }

        static string Digest(string text)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
