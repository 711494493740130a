/*
 * Holds string identifiers for leaderboards and achievements as named constants, so calling code
 * refers to a name instead of repeating the string. Being const, each value is copied into the
 * code that uses it at compile time, so editing a value only takes effect once that code is
 * rebuilt.
 */
namespace EatMe.GPGConstants
{
    public static class GPGSIDs {
        /// <summary>
        /// Fields named leaderboard_ refer to leaderboards; the two leaderboard entries here sit
        /// among the achievement ones, not in a separate group.
        /// </summary>
        public const string leaderboard_longest_life = "GPGS_LEADERBOARD_LONGEST_LIFE_ID";
        /// <summary>
        /// Each achievement_ field's value is its name in upper case with a GPGS_ACHIEVEMENT_
        /// prefix and an _ID suffix, so a new entry can follow the same pattern.
        /// </summary>
        public const string achievement_egg_shooter = "GPGS_ACHIEVEMENT_EGG_SHOOTER_ID";
        public const string achievement_play_10_games = "GPGS_ACHIEVEMENT_PLAY_10_GAMES_ID";
        public const string achievement_bomb_lover = "GPGS_ACHIEVEMENT_BOMB_LOVER_ID";
        public const string achievement_double = "GPGS_ACHIEVEMENT_DOUBLE_ID";
        public const string achievement_always_at_the_top = "GPGS_ACHIEVEMENT_ALWAYS_AT_THE_TOP_ID";
        public const string achievement_poluting_the_ocean = "GPGS_ACHIEVEMENT_POLUTING_THE_OCEAN_ID";
        public const string achievement_target = "GPGS_ACHIEVEMENT_TARGET_ID";
        public const string achievement_tasty = "GPGS_ACHIEVEMENT_TASTY_ID";
        public const string achievement_test3 = "GPGS_ACHIEVEMENT_TEST3_ID";
        public const string achievement_test = "GPGS_ACHIEVEMENT_TEST_ID";
        public const string achievement_play_100_games = "GPGS_ACHIEVEMENT_PLAY_100_GAMES_ID";
        public const string achievement_as_a_team = "GPGS_ACHIEVEMENT_AS_A_TEAM_ID";
        public const string achievement_assassin = "GPGS_ACHIEVEMENT_ASSASSIN_ID";
        public const string achievement_always_no2 = "GPGS_ACHIEVEMENT_ALWAYS_NO2_ID";
        public const string achievement_be_a_huge_fish = "GPGS_ACHIEVEMENT_BE_A_HUGE_FISH_ID";
        public const string achievement_be_a_monster_fish = "GPGS_ACHIEVEMENT_BE_A_MONSTER_FISH_ID";
        public const string achievement_be_a_medium_fish = "GPGS_ACHIEVEMENT_BE_A_MEDIUM_FISH_ID";
        public const string achievement_test1 = "GPGS_ACHIEVEMENT_TEST1_ID";
        public const string achievement_test2 = "GPGS_ACHIEVEMENT_TEST2_ID";
        public const string achievement_first_baby = "GPGS_ACHIEVEMENT_FIRST_BABY_ID";
        public const string achievement_test4 = "GPGS_ACHIEVEMENT_TEST4_ID";
        public const string leaderboard_highest_score = "GPGS_LEADERBOARD_HIGHEST_SCORE_ID";
        public const string achievement_get_on_leaderboard = "GPGS_ACHIEVEMENT_GET_ON_LEADERBOARD_ID";
        public const string achievement_first_kill = "GPGS_ACHIEVEMENT_FIRST_KILL_ID";
        public const string achievement_killer = "GPGS_ACHIEVEMENT_KILLER_ID";
        public const string achievement_play_1000_games = "GPGS_ACHIEVEMENT_PLAY_1000_GAMES_ID";
        public const string achievement_hate_bomb = "GPGS_ACHIEVEMENT_HATE_BOMB_ID";
    }
}
