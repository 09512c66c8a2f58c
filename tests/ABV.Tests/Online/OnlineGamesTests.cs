using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GameScreen;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using ddNet.Logic.ABV.Messages.Messages;
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using Promises;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace ABV.Tests.Online
{
    /// <summary>
    /// Online games between the start's scene and a second player. The engine stand-in holds one
    /// scene per process, so the second player is a RemotePlayer on the server's SignalR endpoint.
    /// </summary>
    public class OnlineGamesTests : IDisposable
    {
        /// <summary>The village fields that only hand over their pool (no prompt).</summary>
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

        private static Game Mine(Guid gameId)
        {
            return GameHolder.Instance.Games[gameId].Data;
        }

        /// <summary>
        /// Signs the scene in and pairs it with the other player through the ranked queue, once per
        /// game asked for. The other player waits first, so it takes seat one and begins.
        /// </summary>
        internal static List<Guid> Pair(OnlineServer server, RemotePlayer other, int games = 1)
        {
            OnlineServer.StartScene(server.Url);
            LPManager.Instance.Login();
            Assert.True(OnlineServer.RunUntil(() => SRManager.Instance.IsOnline && SRManager.Instance.SessionID != Guid.Empty, 10f));
            other.Game<EmptySignal>("JoinQueue", new JoinQueueSignal { GameRequestCount = games });
            TopPanelManager.Instance.MatchMakerClicked();
            for (var i = 1; i <= games; i++)
            {
                MatchmakingSelectManager.Instance.RankedClicked();
                Assert.True(OnlineServer.RunUntil(() => Online.Tiles.Count == i, 10f));
            }
            return server.Read(s => s.Games.Keys.ToList());
        }

        /// <summary>Opens the game from its tile; true once the screen shows it as the server has it.</summary>
        internal static bool Open(OnlineServer server, Guid gameId)
        {
            Online.Tiles[gameId].OpenClicked();
            return Reloaded(server, gameId);
        }

        /// <summary>True once the game screen has (re)loaded the game and shows it as the server has it.</summary>
        private static bool Reloaded(OnlineServer server, Guid gameId)
        {
            var screen = MainGameScreenManager.Instance;
            return OnlineServer.RunUntil(() => GameHolder.Instance.CurrentGameGuid == gameId && screen.Reloading, 30f)
                   && OnlineServer.RunUntil(() => !screen.Reloading, 30f)
                   && CaughtUp(server, gameId);
        }

        /// <summary>True once the scene's copy of the game is where the server's is.</summary>
        private static bool CaughtUp(OnlineServer server, Guid gameId)
        {
            return OnlineServer.RunUntil(() =>
            {
                var mine = Mine(gameId);
                return server.Read(s =>
                {
                    var game = s.Games[gameId];
                    return mine.CurrentRound == game.CurrentRound && mine.GamePhase == game.GamePhase
                           && mine.CurrentPlayer == game.CurrentPlayer && mine.MetaGameInfos.GameEnded == game.MetaGameInfos.GameEnded
                           && PoolFields.All(f => mine.ActionFields[f].OccupiedBy == game.ActionFields[f].OccupiedBy);
                });
            }, 120f);
        }

        /// <summary>A hub call of the scene's own game hub, run until it settles; false when refused.</summary>
        private static bool Send<T>(Promise<T> call)
        {
            var failed = false;
            call.Fail(() => failed = true);
            Assert.True(OnlineServer.RunUntil(() => !call.IsPending, 10f));
            return !failed;
        }

        private static string Shown(string name)
        {
            return Host.Find(name).GetComponent<Text>().text;
        }

        [Fact]
        public void TwoQueuedPlayersArePairedAndBothOpenTheGame()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other).Single();

                var game = server.Read(s => s.Games[gameId]);
                Assert.Equal(new[] { other.Id, Me }, game.PlayerGuidsSorted);
                Assert.Equal(GameType.RANDOM, game.MetaGameInfos.GameType);
                Assert.Empty(server.Read(s => s.Queue("abv")));
                Assert.False(NewGameManager.Instance.RankedQueueState.activeSelf);
                Assert.Equal(ScriptLocalization.Get("Waiting for Opponent"), Online.Tiles[gameId].ActionPending.text);
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<GameCreatedMessage>().Any(m => m.GameId == gameId), 5f));
                Assert.Equal(0, other.Game<GameReplySignal<Game>>("Game", new GameSignal { GameId = gameId }).Game.CurrentRound);

                Assert.True(Open(server, gameId));
                Assert.True(MainGameScreenManager.Instance.gameObject.activeSelf);
                Assert.Equal(new[] { Me }, GameHolder.Instance.GetCurrentGameData().LocalPlayers);
            }
        }

        [Fact]
        public void AMoveOnOneClientShowsOnTheOtherOnly()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other).Single();
                Assert.True(Open(server, gameId));
                var reachedMe = new List<RequestPlaceWorkerMessage>();
                LPManager.Instance.AddListener(typeof(RequestPlaceWorkerMessage), (s, a) => reachedMe.Add((RequestPlaceWorkerMessage)a.Message));

                other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Forestry });
                other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = gameId });
                // Not the other player's turn now: the rules refuse it and nothing is forwarded.
                Assert.Throws<InvalidOperationException>(() =>
                    other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Quarry }));

                Assert.True(CaughtUp(server, gameId));
                Assert.Equal(other.Id, Mine(gameId).ActionFields[ActionFieldType.Forestry].OccupiedBy);
                Assert.Equal(Me, Mine(gameId).CurrentPlayer);
                Assert.Single(reachedMe);

                MessageManager.Instance.RequestPlaceWorker(Me, ActionFieldType.Quarry);
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<RequestPlaceWorkerMessage>().Any(), 10f));
                Assert.Equal(Me, other.ReceivedOf<RequestPlaceWorkerMessage>().Single().PlayerId);
                Assert.Equal(Me, server.Read(s => s.Games[gameId].ActionFields[ActionFieldType.Quarry].OccupiedBy));
                Assert.True(CaughtUp(server, gameId));
                Assert.Single(reachedMe);
            }
        }

        [Fact]
        public void AMoveForAGameThatIsNotOpenUpdatesItInTheBackground()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other).Single();

                other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Forestry });
                other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = gameId });

                Assert.True(OnlineServer.RunUntil(() => Online.Tiles[gameId].ActionPending.text == ScriptLocalization.Get("Waiting for Action"), 10f));
                Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
                Assert.Equal(other.Id, Mine(gameId).ActionFields[ActionFieldType.Forestry].OccupiedBy);
                Assert.Equal(Me, Mine(gameId).CurrentPlayer);
            }
        }

        [Fact]
        public void ReopeningAGameReplaysItsLastStepAndPlaysOn()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other).Single();
                other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Swamp });
                other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = gameId });

                Assert.True(Open(server, gameId));
                var mine = Mine(gameId);
                Assert.Equal(other.Id, mine.ActionFields[ActionFieldType.Swamp].OccupiedBy);
                Assert.Equal(server.Read(s => s.Games[gameId].Players[other.Id].Farm.RessourcePool.Animals[AnimalType.Cow]),
                    mine.Players[other.Id].Farm.RessourcePool.Animals[AnimalType.Cow]);

                MessageManager.Instance.RequestPlaceWorker(Me, ActionFieldType.Forestry);
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<RequestPlaceWorkerMessage>().Any(), 10f));
                Assert.True(CaughtUp(server, gameId));
            }
        }

        [Fact]
        public void GoToNextGameOpensTheOtherGameWaitingForThePlayer()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var games = Pair(server, other, 2);
                var waiting = games[1];
                other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = waiting, ActionFieldType = ActionFieldType.Forestry });
                other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = waiting });

                Assert.True(Open(server, games[0]));
                // The button shows the opponent of the game it found.
                var next = GoToNextGameManager.Instance;
                Assert.True(OnlineServer.RunUntil(() => next.transform.Find("name").gameObject.activeSelf, 10f));
                next.Clicked();

                Assert.True(Reloaded(server, waiting));
                Assert.Equal(Me, Mine(waiting).CurrentPlayer);
            }
        }

        [Fact]
        public void AWholeGameIsPlayedToItsEndOnBothAndTheRankingShown()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other).Single();
                Assert.True(Open(server, gameId));
                var game = server.Read(s => s.Games[gameId]);
                var dwelling = Mine(gameId).Players[Me].Farm.FarmFields.Values.First(f => f.Building == BuildingType.Wohnhuette).Id;
                var keptCow = false;
                while (!server.Read(s => game.MetaGameInfos.GameEnded))
                {
                    Assert.True(CaughtUp(server, gameId));
                    var moves = server.Read(s => game.TurnSteps.Sum(t => t.Actions.Count));
                    if (server.Read(s => game.GamePhase) == GamePhase.BreedingPhase)
                    {
                        MessageManager.Instance.RequestEndTurn(Me);
                        Assert.True(OnlineServer.RunUntil(() => server.Read(s => game.TurnSteps.Sum(t => t.Actions.Count)) > moves, 10f));
                        other.Game<GameCommandReplySignal>("RequestEndTurn", new RequestEndTurnSignal { GameId = gameId });
                        continue;
                    }
                    var field = server.Read(s => PoolFields.First(f => game.ActionFields[f].OccupiedBy == Guid.Empty));
                    if (server.Read(s => game.CurrentPlayer) != Me)
                    {
                        other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = field });
                        other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = gameId });
                        continue;
                    }
                    // The player keeps one cow on the dwelling: one animal more than the other at the end.
                    field = keptCow ? field : ActionFieldType.Swamp;
                    MessageManager.Instance.RequestPlaceWorker(Me, field);
                    Assert.True(OnlineServer.RunUntil(() => server.Read(s => game.TurnSteps.Sum(t => t.Actions.Count)) > moves, 10f));
                    Assert.True(CaughtUp(server, gameId));
                    if (!keptCow)
                    {
                        MessageManager.Instance.RequestPlaceAnimal(Me, AnimalType.Cow, 1, dwelling);
                        Assert.True(OnlineServer.RunUntil(() => server.Read(s => game.Players[Me].Farm.PlacedAnimals[AnimalType.Cow]) == 1, 10f));
                        keptCow = true;
                    }
                    MessageManager.Instance.RequestEndAction(Me);
                    Assert.True(OnlineServer.RunUntil(() => server.Read(s => game.CurrentPlayer != Me || game.GamePhase != GamePhase.WorkPhase), 10f));
                }

                Assert.True(CaughtUp(server, gameId));
                Assert.Equal(Me, game.MetaGameInfos.WinnerId);
                Assert.Equal(game.Players[Me].Score, Mine(gameId).Players[Me].Score);
                Assert.Equal(new[] { 984, 1016 }, server.Read(s => new[] { s.Accounts[other.Id].RankingPoints, s.Accounts[Me].RankingPoints }));
                // Seat one (the other player) is shown first on the end screen.
                Assert.True(OnlineServer.RunUntil(() => Shown("playerTwoNewELO") == "1016", 10f));
                Assert.Equal("984", Shown("playerOneNewELO"));
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<EndOfGameRankingMessage>().Length == 1, 5f));
            }
        }

        [Fact]
        public void AGameIsReplayedFromItsMoves()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other).Single();
                other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Swamp });
                other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = gameId });
                Assert.True(OnlineServer.RunUntil(() => Mine(gameId).CurrentPlayer == Me, 10f));
                Assert.True(Send(MessageManager.GameHub.RequestPlaceWorker(new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Quarry })));
                var game = server.Read(s => s.Games[gameId]);
                var replay = new GameReplayData
                {
                    GameId = gameId,
                    PlayerOrder = game.PlayerGuidsSorted,
                    PlayerDict = game.Players.ToDictionary(p => p.Key, p => new GameReplayPlayer { Name = p.Value.Name, ProfilePic = p.Value.ImageUrl }),
                    AdditionalGameData = GameServer.GameHub.QueueGameData(),
                    Moves = server.Read(s => game.TurnSteps.SelectMany(t => t.Actions).ToList())
                };

                MessageManager.Instance.TryDisplay(new Assets.Scripts.Commands.Displays.DisplayReplayGameCommand(replay));

                Assert.True(OnlineServer.RunUntil(() => GameHolder.Instance.CurrentGameGuid == gameId
                    && Mine(gameId).ActionFields[ActionFieldType.Quarry].OccupiedBy == Me, 60f));
                var shown = Mine(gameId);
                Assert.Equal(GameType.Replay, shown.MetaGameInfos.GameType);
                Assert.Equal(other.Id, shown.ActionFields[ActionFieldType.Swamp].OccupiedBy);
                Assert.Equal(game.Players[other.Id].Farm.RessourcePool.Animals[AnimalType.Cow], shown.Players[other.Id].Farm.RessourcePool.Animals[AnimalType.Cow]);
            }
        }

        [Fact]
        public void AnOpponentOutOfTimeIsClaimedInTheOpenGame()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other).Single();
                server.Read(s => s.Games[gameId].MetaGameInfos.NextTurnDueTime = DateTime.UtcNow.AddMinutes(-1));
                Assert.True(Open(server, gameId));

                var panel = TopPanelManager.Instance;
                Assert.True(OnlineServer.RunUntil(() => panel.VictoryButton.activeSelf, 5f));
                Assert.Equal(ScriptLocalization.Get("Out of Time"), panel.timer.text);
                panel.VictoryClicked();

                Assert.True(OnlineServer.RunUntil(() => panel.State == GameState.GameEnded, 10f));
                Assert.Equal(Me, server.Read(s => s.Games[gameId].MetaGameInfos.WinnerId));
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<EndGameBecauseOfDueTimeMessage>().Length == 1, 5f));
            }
        }

        [Fact]
        public void AnOpponentOutOfTimeIsClaimedFromTheListAndTheEndedGameArchived()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other).Single();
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
    }
}
