// Part of the stand-in for the game's servers: profiles of any account by id, player names, the
// leaderboards ranked from the accounts' trophies (all players, this week's, today's, among
// friends), their prizes, and the tournament season (registration, its board, and at its end the
// prizes of the places and the final standing).
using System;
using System.Collections.Generic;
using System.Linq;
using Calleza.Enums;
using Calleza.Packets;

namespace GameServer
{
    public partial class Game
    {
        /// <summary>Rows a board carries; the player's own place and points come beside them.</summary>
        public const int LeaderboardRows = 100;
        /// <summary>CM_LEADERBOARD_REQUEST's groups and the trophy group's ranking types, as the client numbers them.</summary>
        public const sbyte TrophyGroup = 0, TournamentGroup = 1, WeeklyRanking = 1, DailyRanking = 2, FriendsRanking = 3;
        /// <summary>Tournament stars (awards) a tier holds, as the client counts them.</summary>
        public const int StarsPerTier = 3;

        /// <summary>The final standings of finished seasons by leaderboard id: the season's end in epoch seconds.</summary>
        private readonly Dictionary<int, LeaderboardEntryPD[]> finishedBoards = new Dictionary<int, LeaderboardEntryPD[]>();
        /// <summary>Each account's rank when a board was last ranked, by (board, account id).</summary>
        private readonly Dictionary<Tuple<string, long>, int> lastRanks = new Dictionary<Tuple<string, long>, int>();

        /// <summary>The player's own profile at login, another's from a board, a popup or a search by id.</summary>
        [PacketHandler]
        private void OnProfileRequest(Connection connection, CM_PROFILE_REQUEST packet)
        {
            var account = Accounts.Get(packet.uniqueId);
            if (account == null)
            {
                connection.Send(new SM_PROFILE_NOT_EXIST_RESPONSE { uniqueId = packet.uniqueId });
                return;
            }
            connection.Send(new SM_PROFILE_RESPONSE { publicInfo = PublicInfo(account), stats = Stats(account) });
        }

        /// <summary>The client shows the name at once and awaits no answer; a blank name is refused.</summary>
        [PacketHandler]
        private void OnSetPlayerName(Connection connection, CM_SET_PLAYER_NAME packet)
        {
            if (string.IsNullOrWhiteSpace(packet.name))
            {
                Log.Warn(connection + ": blank player name refused");
                return;
            }
            connection.Account.Name = packet.name;
        }

        /// <summary>
        /// The running board of a group and ranking type. Trophy boards rank by trophies: every
        /// account, those that signed in this week or today, or the player and its friends; the
        /// tournament board ranks the season's registered players by their tournament points. A
        /// leaderboard id names a finished season's final standing.
        /// </summary>
        [PacketHandler]
        private void OnLeaderboardRequest(Connection connection, CM_LEADERBOARD_REQUEST packet)
        {
            CloseFinishedSeasons();
            var me = connection.Account;
            if (packet.leaderboardId != 0)
            {
                LeaderboardEntryPD[] finished;
                if (!finishedBoards.TryGetValue(packet.leaderboardId, out finished))
                {
                    finished = new LeaderboardEntryPD[0];
                }
                var mine = finished.FirstOrDefault(e => e.playerId == me.Id);
                connection.Send(new SM_LEADERBOARD
                {
                    currentPlayerPosition = mine != null ? mine.rank : 0,
                    currentPlayerPoints = mine != null ? (int)mine.points : 0,
                    groupId = packet.groupId,
                    rankingType = packet.rankingType,
                    leaderboardId = packet.leaderboardId,
                    entries = finished,
                });
                return;
            }
            var today = DateTime.Now.Date;
            var tournament = packet.groupId == TournamentGroup;
            var players = Accounts.All;
            var resetAt = default(DateTime);
            if (tournament)
            {
                players = players.Where(IsRegistered);
                resetAt = SeasonEnd();
            }
            else if (packet.rankingType == WeeklyRanking)
            {
                resetAt = StartOfWeek(today).AddDays(7);
                players = players.Where(a => a.LastLoginDay >= StartOfWeek(today));
            }
            else if (packet.rankingType == DailyRanking)
            {
                resetAt = today.AddDays(1);
                players = players.Where(a => a.LastLoginDay == today);
            }
            else if (packet.rankingType == FriendsRanking)
            {
                players = players.Where(a => a == me || me.Friends.Contains(a.Id));
            }
            Func<Account, int> points = a => tournament ? a.TournamentPoints : a.Trophies;
            var ranked = players.OrderByDescending(points).ThenBy(a => a.Id).ToList();
            var position = ranked.IndexOf(me) + 1;
            connection.Send(new SM_LEADERBOARD
            {
                currentPlayerPosition = position,
                currentPlayerPoints = position > 0 ? points(me) : 0,
                groupId = packet.groupId,
                rankingType = packet.rankingType,
                leaderboardId = 0,
                resetTimeLeftSec = resetAt == default(DateTime) ? 0 : (int)Math.Ceiling((resetAt - DateTime.Now).TotalSeconds),
                entries = Entries(ranked, points, tournament, packet.groupId + "/" + packet.rankingType + (packet.rankingType == FriendsRanking ? "/" + me.Id : string.Empty)),
            });
        }

        /// <summary>The board's rows; rankDiff is the places each account rose since the board was last ranked (0 the first time).</summary>
        private LeaderboardEntryPD[] Entries(List<Account> ranked, Func<Account, int> points, bool tournament, string board)
        {
            return ranked.Take(LeaderboardRows).Select((a, i) =>
            {
                var key = Tuple.Create(board, a.Id);
                int earlier;
                var diff = lastRanks.TryGetValue(key, out earlier) ? earlier - (i + 1) : 0;
                lastRanks[key] = i + 1;
                return new LeaderboardEntryPD
                {
                    playerId = a.Id,
                    playerName = a.Name,
                    points = points(a),
                    rank = i + 1,
                    stars = tournament ? (sbyte)a.Awards : (sbyte)0,
                    rankDiff = diff,
                };
            }).ToArray();
        }

        /// <summary>
        /// Ends the seasons past their end: the board is kept as the final standing, the first
        /// place counts a win of its tier, and each player whose place has a prize in its tier
        /// gets the prize as an offline reward and the place's stars. An online player hears at once.
        /// </summary>
        private void CloseFinishedSeasons()
        {
            var now = NowMs();
            foreach (var season in Accounts.All.Select(a => a.TournamentSeasonEndMs).Where(end => end > 0 && end <= now).Distinct().ToList())
            {
                var id = (int)(season / 1000);
                var ranked = Accounts.All.Where(a => a.TournamentSeasonEndMs == season).OrderByDescending(a => a.TournamentPoints).ThenBy(a => a.Id).ToList();
                finishedBoards[id] = Entries(ranked, a => a.TournamentPoints, true, "season/" + id);
                for (var place = 1; place <= ranked.Count; place++)
                {
                    var account = ranked[place - 1];
                    account.TournamentSeasonEndMs = 0;
                    var tier = Math.Min((int)EatMe.GameData.TournamentTier.LEGENDARY, (int)EatMe.GameData.TournamentTier.BRONZE + account.Awards / StarsPerTier);
                    account.TierWins[tier - 1] += place == 1 ? 1 : 0;
                    var prize = Data.leaderboardRewards.FirstOrDefault(r => r.groupId == TournamentGroup && r.tier == tier && place >= r.posStart && place <= r.posEnd);
                    if (prize != null)
                    {
                        account.Awards += prize.awards;
                        var reward = new SM_OFFLINE_REWARD
                        {
                            id = nextOfflineRewardId++,
                            rewardType = OfflineRewardType.TOURNAMENT,
                            args = new[] { "0", id.ToString(), place.ToString(), prize.awards.ToString() },
                            reward = Data.Bowl(prize.rewardTemplateId),
                        };
                        account.OfflineRewards.Add(reward);
                        SendTo(account.Id, PlayerInfo(account));
                        SendTo(account.Id, reward);
                    }
                    SendTo(account.Id, TournamentInfo(account));
                }
            }
        }

        /// <summary>Registers the player for the running season; its points start at 0.</summary>
        [PacketHandler]
        private void OnTournamentRegister(Connection connection, CM_TOURNAMENT_REGISTER packet)
        {
            CloseFinishedSeasons();
            var account = connection.Account;
            if (!IsRegistered(account))
            {
                account.TournamentSeasonEndMs = new DateTimeOffset(SeasonEnd()).ToUnixTimeMilliseconds();
                account.TournamentPoints = 0;
            }
            connection.Send(TournamentInfo(account));
        }

        /// <summary>The boards' prizes and the season, after the lobby data.</summary>
        [OnAuthed]
        private void SendLeaderboardsAndTournament(Connection connection)
        {
            CloseFinishedSeasons();
            connection.Send(new SM_LEADERBOARDS_REWARDS
            {
                rewards = Data.leaderboardRewards.Select(r => new LeaderboardRewardInfo
                {
                    groupId = r.groupId,
                    rankingType = r.rankingType,
                    tier = r.tier,
                    posStart = r.posStart,
                    posEnd = r.posEnd,
                    reward = Data.Bowl(r.rewardTemplateId),
                    awards = r.awards,
                }).ToArray(),
            });
            connection.Send(TournamentInfo(connection.Account));
        }

        public SM_TOURNAMENT_INFO TournamentInfo(Account account)
        {
            return new SM_TOURNAMENT_INFO
            {
                registered = IsRegistered(account),
                tournamentSeasonEndTimestamp = new DateTimeOffset(SeasonEnd()).ToUnixTimeMilliseconds(),
                awards = (sbyte)account.Awards,
                matchingServerFailure = false,
            };
        }

        /// <summary>A season runs for a week, Monday to Monday.</summary>
        private static DateTime SeasonEnd()
        {
            return StartOfWeek(DateTime.Now.Date).AddDays(7);
        }

        public bool IsRegistered(Account account)
        {
            return account.TournamentSeasonEndMs == new DateTimeOffset(SeasonEnd()).ToUnixTimeMilliseconds();
        }
    }
}
