using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Messages.Messages;
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using Promises;
using Xunit;

namespace ABV.Tests.Online
{
    /// <summary>
    /// Online games between the client's scene and a second player. The engine stand-in holds one
    /// scene per process, so the second player is a RemotePlayer on the server's SignalR endpoint.
    /// </summary>
    public class OnlineGamesTests : IDisposable
    {
        private static readonly ActionFieldType[] PoolFields =
        {
            ActionFieldType.Forestry, ActionFieldType.Farm, ActionFieldType.CollectionSite, ActionFieldType.Quarry,
            ActionFieldType.ClayPit, ActionFieldType.Breeding, ActionFieldType.Swamp, ActionFieldType.Fishing
        };

        public void Dispose()
        {
            Example.Scene.ServerUrl = null;
        }

        private static OnlinePlayManagerBase<Game, Player, Statistics> Online
        {
            get { return OnlinePlayManagerBase<Game, Player, Statistics>.Instance; }
        }

        private static Guid Me
        {
            get { return ddNetIdentityManager.Instance.ddNetId; }
        }

        /// <summary>Signs the scene in and pairs it with the other player through the ranked queue.</summary>
        private static Guid Pair(OnlineServer server, RemotePlayer other)
        {
            OnlineServer.StartScene(server.Url);
            LPManager.Instance.Login();
            Assert.True(OnlineServer.RunUntil(() => SRManager.Instance.IsOnline && SRManager.Instance.SessionID != Guid.Empty, 10f));
            // The other player waits first, so it takes seat one and begins.
            other.Game<EmptySignal>("JoinQueue", new JoinQueueSignal { GameRequestCount = 1 });
            MatchmakingSelectManager.Instance.RankedClicked();
            Assert.True(OnlineServer.RunUntil(() => Online.Tiles.Count == 1, 10f));
            return Online.Tiles.Keys.Single();
        }

        /// <summary>A hub call of the scene's own game hub, run until it settles; false when refused.</summary>
        private static bool Send<T>(Promise<T> call)
        {
            var failed = false;
            call.Fail(() => failed = true);
            Assert.True(OnlineServer.RunUntil(() => !call.IsPending, 10f));
            return !failed;
        }

        [Fact]
        public void TwoQueuedPlayersArePairedAndBothGetTheGame()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other);

                var game = server.Read(s => s.Games[gameId]);
                Assert.Equal(new[] { other.Id, Me }, game.PlayerGuidsSorted);
                Assert.Equal(GameType.RANDOM, game.MetaGameInfos.GameType);
                Assert.Equal(0, game.CurrentRound);
                Assert.Empty(server.Read(s => s.Queue("abv")));
                Assert.False(NewGameManager.Instance.RankedQueueState.activeSelf);

                var held = GameHolder.Instance.Games[gameId];
                Assert.False(held.IsLocal);
                Assert.Equal(new[] { Me }, held.LocalPlayers);
                Assert.Equal(ScriptLocalization.Get("Waiting for Opponent"), Online.Tiles[gameId].ActionPending.text);
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<GameCreatedMessage>().Any(m => m.GameId == gameId), 5f));
            }
        }

        [Fact]
        public void AMoveGoesToTheOtherPlayerOnlyAndAdvancesTheGameThatIsNotOpen()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other);
                var reachedMe = new List<RequestPlaceWorkerMessage>();
                LPManager.Instance.AddListener(typeof(RequestPlaceWorkerMessage), (s, a) => reachedMe.Add((RequestPlaceWorkerMessage)a.Message));

                other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Forestry });
                other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = gameId });
                // Not the other player's turn now: the rules refuse it and nothing is forwarded.
                Assert.Throws<InvalidOperationException>(() =>
                    other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Quarry }));

                Assert.True(OnlineServer.RunUntil(() => Online.Tiles[gameId].ActionPending.text == ScriptLocalization.Get("Waiting for Action"), 10f));
                var mine = GameHolder.Instance.Games[gameId].Data;
                Assert.Equal(other.Id, mine.ActionFields[ActionFieldType.Forestry].OccupiedBy);
                Assert.Equal(Me, mine.CurrentPlayer);
                Assert.Single(reachedMe);

                Assert.True(Send(MessageManager.GameHub.RequestPlaceWorker(new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Quarry })));
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<RequestPlaceWorkerMessage>().Any(m => m.PlayerId == Me), 5f));
                Assert.Equal(ActionFieldType.Quarry, other.ReceivedOf<RequestPlaceWorkerMessage>().Single().TargetField);
                Assert.Single(reachedMe);
            }
        }

        [Fact]
        public void AWholeGameIsPlayedToItsEndAndBothPlayersAreRanked()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other);
                var game = server.Read(s => s.Games[gameId]);
                while (!server.Read(s => game.MetaGameInfos.GameEnded))
                {
                    if (server.Read(s => game.GamePhase) == GamePhase.BreedingPhase)
                    {
                        Assert.True(Send(MessageManager.GameHub.RequestEndTurn(new RequestEndTurnSignal { GameId = gameId })));
                        other.Game<GameCommandReplySignal>("RequestEndTurn", new RequestEndTurnSignal { GameId = gameId });
                        continue;
                    }
                    var field = server.Read(s => PoolFields.First(f => game.ActionFields[f].OccupiedBy == Guid.Empty));
                    if (server.Read(s => game.CurrentPlayer) == Me)
                    {
                        Assert.True(Send(MessageManager.GameHub.RequestPlaceWorker(new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = field })));
                        Assert.True(Send(MessageManager.GameHub.RequestEndAction(new RequestEndActionSignal { GameId = gameId })));
                    }
                    else
                    {
                        other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = field });
                        other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = gameId });
                    }
                }

                Assert.Equal(7, game.CurrentRound);
                var points = server.Read(s => new[] { s.Accounts[other.Id].RankingPoints, s.Accounts[Me].RankingPoints });
                var winner = game.MetaGameInfos.WinnerId;
                Assert.Equal(winner == Guid.Empty ? new[] { 1000, 1000 } : winner == Me ? new[] { 984, 1016 } : new[] { 1016, 984 }, points);
                Assert.True(OnlineServer.RunUntil(() => GameHolder.Instance.Games[gameId].Data.NetworkGameInfos.EloMatchResults != null, 5f));
                var mine = GameHolder.Instance.Games[gameId].Data.NetworkGameInfos.EloMatchResults.Single(r => r.AccountId == Me);
                Assert.Equal(1000, mine.RankingPointsOld);
                Assert.Equal(points[1], mine.RankingPoints);
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<EndOfGameRankingMessage>().Length == 1, 5f));
                Assert.True(OnlineServer.RunUntil(() => Online.Tiles[gameId].ActionPending.text == ScriptLocalization.Get("Game Ended"), 5f));
            }
        }

        [Fact]
        public void AnOpponentOutOfTimeIsClaimedFromTheListAndTheEndedGameArchived()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other);
                // The other player is on the move and still has time: no claim.
                Assert.False(Send(MessageManager.GameHub.EndGameBecauseOfDueTime(new GuidSignal(gameId))));
                Assert.False(Online.Tiles[gameId].VictoryButton.gameObject.activeSelf);

                server.Read(s => s.Games[gameId].MetaGameInfos.NextTurnDueTime = DateTime.UtcNow.AddMinutes(-1));
                Online.ShowGames(Guid.Empty);
                Assert.True(OnlineServer.RunUntil(() => Online.Tiles.ContainsKey(gameId) && Online.Tiles[gameId].VictoryButton.gameObject.activeSelf, 10f));
                Online.Tiles[gameId].VictoryClicked();

                Assert.True(OnlineServer.RunUntil(() => Online.Tiles.ContainsKey(gameId) && Online.Tiles[gameId].ActionPending.text == ScriptLocalization.Get("Game Ended"), 10f));
                Assert.Equal(Me, server.Read(s => s.Games[gameId].MetaGameInfos.WinnerId));
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<EndGameBecauseOfDueTimeMessage>().Length == 1, 5f));
                Assert.Equal(1, other.ReceivedOf<EndGameBecauseOfDueTimeMessage>()[0].Winner);

                Assert.True(Send(MessageManager.GameHub.ArchiveGame(new GuidSignal(gameId))));
                MyGamesReplySignal<Game> mine = null;
                Assert.True(Send(MessageManager.GameHub.MyGames(new EmptySignal()).Done(r => mine = r)));
                Assert.Empty(mine.UnarchivedEndedGames);
                Assert.Single(other.Game<MyGamesReplySignal<Game>>("MyGames", new EmptySignal()).UnarchivedEndedGames);
            }
        }

        [Fact]
        public void SavedLocalGamesAreListedAfterARestart()
        {
            var folder = SceneFixture.Start();
            var me = new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "Me" };
            var ai = new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "Greta (AI)" };
            var game = GameLogicController.CreateNewGame(GameType.Local, new List<PlayerIdNamePic> { me, ai }, Guid.NewGuid(), 60, 4, 4, 10, 8, 3, new List<string>());
            new GameLogicController().StartGame(game, new ABVDummyMessageManager());
            GameHolder.Instance.Games[game.Id] = new GameData<Game, Player, Statistics> { Data = game, IsLocal = true };
            GameHolder.Instance.CurrentGameGuid = game.Id;
            Assets.Scripts.GameScreen.MainGameScreenManager.Instance.SaveLocalGame();

            SceneFixture.Start(folder);
            MenuManager.Instance.RunningClicked();

            Assert.True(OnlineServer.RunUntil(() => Online.Tiles.ContainsKey(game.Id), 5f));
            var held = GameHolder.Instance.Games[game.Id];
            Assert.True(held.IsLocal);
            Assert.Equal(new[] { ai.Id }, held.AiPlayers);
            Assert.Equal(new[] { me.Id }, held.LocalPlayers);
            Assert.Equal(ScriptLocalization.Get("Waiting for Action"), Online.Tiles[game.Id].ActionPending.text);
        }
    }
}
