// Stand-in for Google Play Games' PlayGamesClientConfiguration (headless stand-in): the client
// configuration, made with its Builder; the default one asks for no extra scopes, and a server auth
// code is handed out only when the configuration asked for one.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public bool IsRequestingAuthCode { get; private set; }

        public class Builder
        {
            private bool requestAuthCode;

            public Builder RequestEmail()
            {
                return this;
            }

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                requestAuthCode = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { IsRequestingAuthCode = requestAuthCode };
            }
        }
    }
}
