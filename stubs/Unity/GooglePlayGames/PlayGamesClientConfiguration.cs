// Stand-in for Google Play Games' PlayGamesClientConfiguration (headless stand-in): the client
// configuration, made with its Builder; the default one asks for no extra scopes.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
