using System.Text.Json;
using Calleza.Packets;
using EatMe.Config;
using EatMe.Scripts.Util;
using UnityStandIn;
using Xunit;

namespace EatMeTests
{
    [Collection("Game")]
    public class LobbyFrameworkTests
    {
        private readonly GameFixture game;

        public LobbyFrameworkTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void ConfigServiceTakesTheServerSettingsAndKeepsSavedChoices()
        {
            var config = MonoSingleton<ConfigService>.Instance;
            var options = new JsonSerializerOptions { IncludeFields = true };
            var settings = JsonSerializer.Deserialize<SM_GAME_SETTINGS>(JsonSerializer.Serialize(game.Server.Data.settings, options), options);
            settings.PoorConnectionMs = settings.PoorConnectionMs + 1234;
            settings.DefaultMusicVol = 0.9f;
            settings.DefaultSoundVol = 0.7f;
            config.SetPlayerPref(ConfigNames.DEFAULT_MUSIC_VOLUME, 0.3f);
            config.DeletePlayerPref(ConfigNames.DEFAULT_SOUND_VOLUME);
            try
            {
                game.Server.SendTo(game.Player.Id, settings);
                Assert.True(Engine.RunUntil(() => config.GetConfigInt(ConfigNames.POOR_CONNECTION_MS) == settings.PoorConnectionMs, 10));
                Assert.Equal(0.3f, config.GetConfigFloat(ConfigNames.DEFAULT_MUSIC_VOLUME));
                Assert.Equal(0.7f, config.GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME));
            }
            finally
            {
                config.DeletePlayerPref(ConfigNames.DEFAULT_MUSIC_VOLUME);
                game.Server.SendTo(game.Player.Id, game.Server.Data.settings);
            }
        }
    }
}
