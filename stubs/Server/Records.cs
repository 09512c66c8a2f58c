// Stand-in for the game's server: what it keeps of the games an account has played — its
// statistics (games played, won and lost, ranked and friendly apart, and what it collected) and
// its achievements, which the game's own rules report for an ended game.
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;

namespace GameServer
{
    public static class Records
    {
        /// <summary>
        /// Counts a game that has just ended into its players' accounts (call once, under the
        /// state's lock): played, won or lost (a draw is neither; friendly games apart), what each
        /// collected, and the achievements the rules report for it.
        /// </summary>
        public static void GameEnded(ServerState state, Game game, string gamePrefix)
        {
            var friendly = game.MetaGameInfos.GameType == GameType.Friendly;
            var winner = game.MetaGameInfos.WinnerId;
            foreach (var player in game.Players.Values)
            {
                Account account;
                if (!state.Accounts.TryGetValue(player.Id, out account))
                {
                    continue;
                }
                var statistics = account.Statistics;
                var won = winner == player.Id;
                var lost = winner != Guid.Empty && !won;
                if (friendly)
                {
                    statistics.PlayedFriendlyMatches++;
                    statistics.WonFriendlyMatches += won ? 1 : 0;
                    statistics.LostFriendlyMatches += lost ? 1 : 0;
                }
                else
                {
                    statistics.PlayedMatches++;
                    statistics.WonMatches += won ? 1 : 0;
                    statistics.LostMatches += lost ? 1 : 0;
                }
                statistics.Add(player.Collected);
            }
            GameLogicController.ReportAchievements(game, new AccountAchievements(state, gamePrefix));
        }

        /// <summary>The account's achievements of the game with this prefix (created when missing).</summary>
        public static Dictionary<string, AchievementTuple> Achievements(Account account, string gamePrefix)
        {
            Dictionary<string, AchievementTuple> achievements;
            if (!account.Achievements.TriggeredAchievements.TryGetValue(gamePrefix, out achievements))
            {
                achievements = account.Achievements.TriggeredAchievements[gamePrefix] = new Dictionary<string, AchievementTuple>();
            }
            return achievements;
        }

        /// <summary>Unlocks the achievements the rules report in the players' accounts.</summary>
        private class AccountAchievements : IABVAchievementsManager
        {
            private readonly ServerState state;
            private readonly string gamePrefix;

            public AccountAchievements(ServerState state, string gamePrefix)
            {
                this.state = state;
                this.gamePrefix = gamePrefix;
            }

            private void Unlock(Guid userid, string name)
            {
                Account account;
                if (state.Accounts.TryGetValue(userid, out account))
                {
                    Achievements(account, gamePrefix)[name] = new AchievementTuple { Unlocked = true };
                }
            }

            public void UnlockNoob(Guid userid) { Unlock(userid, "Noob"); }
            public void UnlockELOquent(Guid userid) { Unlock(userid, "ELOquent"); }
            public void UnlockPeasant(Guid userid) { Unlock(userid, "Peasant"); }
            public void UnlockFarmer(Guid userid) { Unlock(userid, "Farmer"); }
            public void UnlockLandOwner(Guid userid) { Unlock(userid, "LandOwner"); }
            public void UnlockAgricola(Guid userid) { Unlock(userid, "Agricola"); }
            public void UnlockTruffleFarmer(Guid userid) { Unlock(userid, "TruffleFarmer"); }
            public void UnlockHorseTrader(Guid userid) { Unlock(userid, "Horsetrader"); }
            public void UnlockDairyFarmer(Guid userid) { Unlock(userid, "DairyFarmer"); }
            public void UnlockSheepherder(Guid userid) { Unlock(userid, "Sheepherder"); }
            public void UnlockWoodCutter(Guid userid) { Unlock(userid, "WoodCutter"); }
            public void UnlockMason(Guid userid) { Unlock(userid, "Mason"); }
            public void UnlockReedWeaver(Guid userid) { Unlock(userid, "ReedWeaver"); }
            public void UnlockBuilder(Guid userid) { Unlock(userid, "Builder"); }
        }
    }
}
