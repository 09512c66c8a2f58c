/*
 * Plays a full two-player ranked game through the game logic controller with fixed worker choices,
 * then checks each player's collected goods, the winner and the achievement names reported for
 * each player. A recording achievements manager is registered for the message manager before the
 * game starts, so the unlock calls made at game end land in its dictionary. The second part starts
 * another game on a fresh message manager that has no registration, surrenders it, and expects
 * nothing recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ABV.Tests.Rules;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Xunit;

namespace ABV.Tests.Account
{
    /// <summary>
    /// The achievements the rules report when a game ends: per player, from what that player
    /// reached, to the achievements manager registered for the game's message manager.
    /// </summary>
    public class AchievementRulesTests
    {
        /// <summary>Records the reported achievements per player, by the method's name.</summary>
        private class Recorder : IABVAchievementsManager
        {
            /// <summary>
            /// Keyed by player id; a player with no unlock has no key at all, which the final
            /// Assert.Empty relies on.
            /// </summary>
            public readonly Dictionary<Guid, List<string>> Unlocked = new Dictionary<Guid, List<string>>();

            private void Add(Guid id, string name)
            {
                // The list is created on a player's first unlock, and later unlocks, repeats
                // included, append in call order, so the tests can compare exact sequences.
                if (!Unlocked.ContainsKey(id)) Unlocked[id] = new List<string>();
                Unlocked[id].Add(name);
            }

            public void UnlockNoob(Guid userid) => Add(userid, "Noob");
            public void UnlockELOquent(Guid userid) => Add(userid, "ELOquent");
            public void UnlockPeasant(Guid userid) => Add(userid, "Peasant");
            public void UnlockFarmer(Guid userid) => Add(userid, "Farmer");
            public void UnlockLandOwner(Guid userid) => Add(userid, "LandOwner");
            public void UnlockAgricola(Guid userid) => Add(userid, "Agricola");
            public void UnlockTruffleFarmer(Guid userid) => Add(userid, "TruffleFarmer");
            public void UnlockHorseTrader(Guid userid) => Add(userid, "HorseTrader");
            public void UnlockDairyFarmer(Guid userid) => Add(userid, "DairyFarmer");
            public void UnlockSheepherder(Guid userid) => Add(userid, "Sheepherder");
            public void UnlockWoodCutter(Guid userid) => Add(userid, "WoodCutter");
            public void UnlockMason(Guid userid) => Add(userid, "Mason");
            public void UnlockReedWeaver(Guid userid) => Add(userid, "ReedWeaver");
            public void UnlockBuilder(Guid userid) => Add(userid, "Builder");
        }

        [Fact]
        public void ARankedGamesEndReportsWhatEachPlayerCollectedAndTheWinToThatPlayer()
        {
            Guid p1 = Guid.NewGuid(), p2 = Guid.NewGuid();
            var mm = new RecordingMessageManager();
            var recorder = new Recorder();
            // Registration has to come before the game ends, since the unlocks go to the manager
            // registered for this message manager.
            GameLogicController.RegisterAchievements(mm, recorder);
            var seats = new List<PlayerIdNamePic> { new PlayerIdNamePic { Id = p1 }, new PlayerIdNamePic { Id = p2 } };
            var game = GameLogicController.CreateNewGame(GameType.RANDOM, seats, Guid.NewGuid(), 30, 4, 4, 10, 8, 2, new List<string>());
            new GameLogicController().StartGame(game, mm);
            // Player two has a stall (1 point), so the game has a winner.
            var farm = game.Players[p2].Farm;
            // First throws if the farm has no empty field; the field and the farm's building index
            // are both updated so the stall is seen whichever way the farm is read.
            var free = farm.FarmFields.Values.First(f => f.Building == BuildingType.EmptyFarm);
            free.Building = BuildingType.Stall;
            farm.Buildings[BuildingType.Stall] = new List<int> { free.Id };

            // Every round player one takes the wood fields (4 wood), player two the stone fields (3 stone).
            var fields = new Dictionary<Guid, ActionFieldType[]>
            {
                { p1, new[] { ActionFieldType.Forestry, ActionFieldType.Farm } },
                { p2, new[] { ActionFieldType.Quarry, ActionFieldType.CollectionSite } }
            };
            var taken = new Dictionary<Guid, int> { { p1, 0 }, { p2, 0 } };
            while (!game.MetaGameInfos.GameEnded)
            {
                if (game.GamePhase == GamePhase.BreedingPhase)
                {
                    // No worker is placed in the breeding phase; both players end their turns and
                    // the loop starts over.
                    GameLogicController.EndTurn(game, p1, mm);
                    GameLogicController.EndTurn(game, p2, mm);
                    continue;
                }
                var player = game.CurrentPlayer;
                // The post-increment alternates between each player's two fields: player one's
                // first turn uses index 0 (Forestry), the second uses index 1 (Farm), and the
                // third uses 0 again.
                GameLogicController.PlaceWorker(game, fields[player][taken[player]++ % 2], player, mm);
                GameLogicController.EndAction(game, player, mm);
            }

            // 32 is 8 × 4 wood and 24 is 8 × 3 stone, so these expect eight rounds of the same
            // take.
            Assert.Equal(32, game.Players[p1].Collected.RessourceCollected[RessourceType.Wood]);
            Assert.Equal(24, game.Players[p2].Collected.RessourceCollected[RessourceType.Stone]);
            Assert.Equal(p2, game.MetaGameInfos.WinnerId);
            // Assert.Equal compares the sequences in order, so the reporting order matters; only
            // player two, the winner, gets ELOquent.
            Assert.Equal(new[] { "Noob", "WoodCutter" }, recorder.Unlocked[p1]);
            Assert.Equal(new[] { "Noob", "ELOquent", "Mason" }, recorder.Unlocked[p2]);

            // A message manager without an achievements manager (another side's) hears nothing.
            var other = GameLogicController.CreateNewGame(GameType.RANDOM, seats, Guid.NewGuid(), 30, 4, 4, 10, 8, 2, new List<string>());
            var silent = new RecordingMessageManager();
            new GameLogicController().StartGame(other, silent);
            // Cleared so that entries from the first game cannot satisfy the check below.
            recorder.Unlocked.Clear();
            GameLogicController.Surrender(other, p1, silent);
            Assert.Empty(recorder.Unlocked);
        }
    }
}
