// Stand-in for the Google Play Games plugin (sign-in): client configuration and status codes.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
        Success = 0,
        SignInRequired = 4,
        Canceled = 16
    }

    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public bool IsRequestingAuthCode { get; private set; }
        public bool IsRequestingIdToken { get; private set; }
        public bool IsRequestingEmail { get; private set; }

        public class Builder
        {
            bool authCode;
            bool idToken;
            bool email;

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { IsRequestingAuthCode = authCode, IsRequestingIdToken = idToken, IsRequestingEmail = email };
            }
        }
    }
}
