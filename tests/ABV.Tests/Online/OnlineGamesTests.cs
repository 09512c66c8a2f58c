/*
 * Plays ranked online games between the scene and a RemotePlayer through an OnlineServer,
 * comparing the scene's copy of each game with the server's. Pair signs in, queues the other
 * player and then clicks Ranked once per game. Open goes from matchmaking to the running games
 * list and clicks the game's tile. Reloaded and CaughtUp then wait until the game screen has
 * reloaded and SameState holds: the same round, phase and current player, optionally the same end
 * flag, and the same occupant on each PoolFields field. The scene moves through Place and EndTurn,
 * the other player through other.Game, and server state is read inside server.Read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GameScreen;
using ABV.Tests.Farm;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using ddNet.Logic.ABV.Messages.Messages;
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace ABV.Tests.Online
{
    /// <summary>
    /// Online games between the start's scene, driven with the typed commands a user gives, and a
    /// second player. The engine stand-in holds one scene per process, so the second player is a
    /// RemotePlayer on the server's SignalR endpoint.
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
            // Clears the static server address so that it does not carry into the next test.
            Example.Scene.ServerUrl = null;
        }

        private static OnlinePlayManagerBase<Game, Player, Statistics> Online
        {
            // Tiles maps each game id to its tile in the running games list.
            get { return OnlinePlayManagerBase<Game, Player, Statistics>.Instance; }
        }

        private static Guid Me
        {
            get { return ddNetIdentityManager.Instance.ddNetId; }
        }

        private static Game Mine(Guid gameId)
        {
            // The scene's own copy of the game, which can lag behind the server's copy read
            // through server.Read.
            return GameHolder.Instance.Games[gameId].Data;
        }

        /// <summary>Clicks the object (a name or a shown component) once it is shown.</summary>
        private static void Click(string name)
        {
            // Waits up to 30 for the object to be found, failing with its name. The click itself
            // must then answer "ok".
            Assert.True(OnlineServer.RunUntil(() => Host.Find(name) != null, 30f), name + " is not shown");
            Assert.Equal("ok", Host.Execute("click " + name));
        }

        private static void Click(Component shown)
        {
            // A "#" followed by the GameObject's instance id addresses that exact object, so the
            // button of one particular tile can be clicked even when other objects share its name.
            Click("#" + shown.gameObject.GetInstanceID());
        }

        /// <summary>
        /// Starts the scene, leaves the intro for the menu (which signs in), opens matchmaking from
        /// the top panel and joins the ranked queue once per game asked for. The other player
        /// waits first, so it takes seat one and begins.
        /// </summary>
        internal static List<Guid> Pair(OnlineServer server, RemotePlayer other, int games = 1)
        {
            OnlineServer.StartScene(server.Url);
            Host.Wait(2);
            Click("Continue");
            // Both the online flag and a session id must be set before the other player queues.
            Assert.True(OnlineServer.RunUntil(() => SRManager.Instance.IsOnline && SRManager.Instance.SessionID != Guid.Empty, 10f));
            // The other player asks for the same number of games. Each Ranked click must then add
            // exactly one tile: with games = 2, the loop waits for Tiles.Count to reach 1 and then
            // 2.
            other.Game<EmptySignal>("JoinQueue", new JoinQueueSignal { GameRequestCount = games });
            Click("MatchMakerButton");
            for (var i = 1; i <= games; i++)
            {
                Click("Ranked");
                Assert.True(OnlineServer.RunUntil(() => Online.Tiles.Count == i, 10f));
            }
            // Returns every game id the server holds, in its key order. Callers index the result
            // as games[0] and games[1].
            return server.Read(s => s.Games.Keys.ToList());
        }

        /// <summary>From the matchmaking page back to the menu and into the running games list.</summary>
        private static void ShowList()
        {
            Click("MatchmakingBack");
            Click("RunningGames");
        }

        /// <summary>The game's tile, once the list shows it.</summary>
        private static RunningGameBase<Game, Player, Statistics> Tile(Guid gameId)
        {
            // The tile must exist and be active in the hierarchy, so the list is actually showing
            // it before it is clicked.
            Assert.True(OnlineServer.RunUntil(() => Online.Tiles.ContainsKey(gameId) && Online.Tiles[gameId].gameObject.activeInHierarchy, 10f));
            return Online.Tiles[gameId];
        }

        /// <summary>Opens the game from its tile in the list; true once the screen shows it as the server has it.</summary>
        internal static bool Open(OnlineServer server, Guid gameId)
        {
            ShowList();
            Click(Tile(gameId));
            return Reloaded(server, gameId);
        }

        /// <summary>True once the game screen has (re)loaded the game and shows it as the server has it.</summary>
        private static bool Reloaded(OnlineServer server, Guid gameId)
        {
            var screen = MainGameScreenManager.Instance;
            // The first wait needs this game to be current while Reloading is true, and the second
            // waits for Reloading to turn false. Together they pass only after a reload of this
            // game has both started and ended, not on the state from before it. If a wait fails,
            // && skips the rest and the method returns false.
            return OnlineServer.RunUntil(() => GameHolder.Instance.CurrentGameGuid == gameId && screen.Reloading, 30f)
                   && OnlineServer.RunUntil(() => !screen.Reloading, 30f)
                   && CaughtUp(server, gameId);
        }

        /// <summary>True once the scene's copy of the game is where the server's is.</summary>
        private static bool CaughtUp(OnlineServer server, Guid gameId)
        {
            // A full reload can take long, so the limit here is 120.
            return OnlineServer.RunUntil(() => SameState(Mine(gameId), server.Read(s => s.Games[gameId])), 120f);
        }

        private static bool SameState(Game mine, Game game, bool withEnd = true)
        {
            // With withEnd false, GameEnded is not compared. This lets a replay that stops at its
            // last recorded move match a game that has ended since then.
            return mine.CurrentRound == game.CurrentRound && mine.GamePhase == game.GamePhase && mine.CurrentPlayer == game.CurrentPlayer
                   && (!withEnd || mine.MetaGameInfos.GameEnded == game.MetaGameInfos.GameEnded)
                   && PoolFields.All(f => mine.ActionFields[f].OccupiedBy == game.ActionFields[f].OccupiedBy);
        }

        /// <summary>The player drags a worker onto the village field and confirms.</summary>
        private static void Place(ActionFieldType field)
        {
            var workers = WorkerPlacementManager.Instance;
            // Waits until the screen expects a worker and at least one worker piece is active, so
            // the drag has something to pick up.
            Assert.True(OnlineServer.RunUntil(() => MainGameScreenManager.Instance.InteractionType == InteractionType.Worker
                && workers.GetComponentsInChildren<HUDObjectDragHandler>().Any(w => w.gameObject.activeInHierarchy), 30f));
            // DropHandlers is indexed by the integer value of the field type.
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(workers), DorfManager.Instance.DropHandlers[(int)field]);
            Click("Confirm");
        }

        private static void EndTurn()
        {
            Click(MainGameScreenManager.Instance.EndTurnButton);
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
                // Seat order on the server puts the other player first, then the local player.
                Assert.Equal(new[] { other.Id, Me }, game.PlayerGuidsSorted);
                Assert.Equal(GameType.RANDOM, game.MetaGameInfos.GameType);
                // Pairing empties the queue for "abv".
                Assert.Empty(server.Read(s => s.Queue("abv")));
                Assert.False(NewGameManager.Instance.RankedQueueState.activeSelf);
                // The other player begins, so the local tile reads the localized "Waiting for
                // Opponent".
                Assert.Equal(ScriptLocalization.Get("Waiting for Opponent"), Online.Tiles[gameId].ActionPending.text);
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<GameCreatedMessage>().Any(m => m.GameId == gameId), 5f));
                // Seen from the other player, the new game is at round 0.
                Assert.Equal(0, other.Game<GameReplySignal<Game>>("Game", new GameSignal { GameId = gameId }).Game.CurrentRound);

                Assert.True(Open(server, gameId));
                Assert.True(MainGameScreenManager.Instance.gameObject.activeSelf);
                // Only the local account is a local player in the opened game.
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
                // Records each RequestPlaceWorkerMessage that reaches the scene. The two Single
                // checks further down show that the other player's move arrived once and the
                // scene's own move did not come back to it.
                LPManager.Instance.AddListener(typeof(RequestPlaceWorkerMessage), (s, a) => reachedMe.Add((RequestPlaceWorkerMessage)a.Message));

                // The other player places a worker and ends the action, which makes the local
                // player the current player.
                other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Forestry });
                other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = gameId });
                // Not the other player's turn now: the rules refuse it and nothing is forwarded.
                Assert.Throws<InvalidOperationException>(() =>
                    other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Quarry }));

                // After catching up, the scene's copy shows the other player on Forestry and the
                // local player on the move.
                Assert.True(CaughtUp(server, gameId));
                Assert.Equal(other.Id, Mine(gameId).ActionFields[ActionFieldType.Forestry].OccupiedBy);
                Assert.Equal(Me, Mine(gameId).CurrentPlayer);
                Assert.Single(reachedMe);

                Place(ActionFieldType.Quarry);
                // The other player must receive the local move, with PlayerId set to the local
                // account.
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

                // The game is never opened here, so CurrentGameGuid below stays Guid.Empty while
                // the tile text and the scene's copy still follow the move.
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
                // Swamp is used so that the reopened game's cow count can be compared with the
                // server's.
                other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Swamp });
                other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = gameId });

                Assert.True(Open(server, gameId));
                var mine = Mine(gameId);
                Assert.Equal(other.Id, mine.ActionFields[ActionFieldType.Swamp].OccupiedBy);
                Assert.Equal(server.Read(s => s.Games[gameId].Players[other.Id].Farm.RessourcePool.Animals[AnimalType.Cow]),
                    mine.Players[other.Id].Farm.RessourcePool.Animals[AnimalType.Cow]);

                Place(ActionFieldType.Forestry);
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
                // The other player moves only in games[1], so that game waits for the local
                // player, while games[0] still has the other player on the move.
                var waiting = games[1];
                other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = waiting, ActionFieldType = ActionFieldType.Forestry });
                other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = waiting });

                Assert.True(Open(server, games[0]));
                // The button shows the opponent of the game it found.
                var next = GoToNextGameManager.Instance;
                // The button's child named "name" becomes active once a game to go to has been
                // found.
                Assert.True(OnlineServer.RunUntil(() => next.transform.Find("name").gameObject.activeSelf, 10f));
                Click("GoToNextGame");

                // Reloaded is checked on the waiting game, so the click must have switched the
                // screen to it.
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
                // This is the server's live object. Every read of it below goes through
                // server.Read, so each loop pass sees its current state.
                var game = server.Read(s => s.Games[gameId]);
                // The id of the player's farm field holding the Wohnhuette, where the cow will be
                // put.
                var dwelling = Mine(gameId).Players[Me].Farm.FarmFields.Values.First(f => f.Building == BuildingType.Wohnhuette).Id;
                var keptCow = false;
                // Each pass handles one step, either the breeding phase or one player's placement,
                // until the server marks the game ended.
                while (!server.Read(s => game.MetaGameInfos.GameEnded))
                {
                    Assert.True(CaughtUp(server, gameId));
                    // The total of recorded actions over all turn steps, used to tell that a
                    // command from the scene has reached the server.
                    var moves = server.Read(s => game.TurnSteps.Sum(t => t.Actions.Count));
                    // In the breeding phase, the scene ends its turn first and waits for the
                    // action count to rise. Only then does the other player end its turn.
                    if (server.Read(s => game.GamePhase) == GamePhase.BreedingPhase)
                    {
                        EndTurn();
                        Assert.True(OnlineServer.RunUntil(() => server.Read(s => game.TurnSteps.Sum(t => t.Actions.Count)) > moves, 10f));
                        other.Game<GameCommandReplySignal>("RequestEndTurn", new RequestEndTurnSignal { GameId = gameId });
                        continue;
                    }
                    // Both players take the first pool field that is still free.
                    var field = server.Read(s => PoolFields.First(f => game.ActionFields[f].OccupiedBy == Guid.Empty));
                    if (server.Read(s => game.CurrentPlayer) != Me)
                    {
                        other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = field });
                        other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = gameId });
                        continue;
                    }
                    // The player keeps one cow on the dwelling: one animal more than the other at the end.
                    field = keptCow ? field : ActionFieldType.Swamp;
                    // On the first local turn the field is Swamp. Afterwards it is the free pool
                    // field chosen above.
                    Place(field);
                    Assert.True(OnlineServer.RunUntil(() => server.Read(s => game.TurnSteps.Sum(t => t.Actions.Count)) > moves, 10f));
                    Assert.True(CaughtUp(server, gameId));
                    if (!keptCow)
                    {
                        // The local farm may be drawn on either side, and that side decides which
                        // farm button opens it.
                        var farm = MainGameScreenManager.Instance.GuidToPlayAreas[Me];
                        Click((farm == MainGameScreenManager.Instance.LeftPlayArea ? "left" : "right") + "PlayerFarmButton");
                        Assert.True(OnlineServer.RunUntil(() => Host.Find("Cow Tray") != null && farm.gameObject.activeInHierarchy, 10f));
                        // Dragging the cow tray onto the dwelling's field must raise the server's
                        // placed cow count to 1.
                        FarmGame.Drag(Host.Find("Cow Tray").transform, farm.GuidsToFarmFieldGOs[dwelling]);
                        Assert.True(OnlineServer.RunUntil(() => server.Read(s => game.Players[Me].Farm.PlacedAnimals[AnimalType.Cow]) == 1, 10f));
                        keptCow = true;
                    }
                    EndTurn();
                    // The local turn is over once the server has another current player or has
                    // left the work phase.
                    Assert.True(OnlineServer.RunUntil(() => server.Read(s => game.CurrentPlayer != Me || game.GamePhase != GamePhase.WorkPhase), 10f));
                }

                Assert.True(CaughtUp(server, gameId));
                // The kept cow makes the local player the winner, and the scene's score must match
                // the server's.
                Assert.Equal(Me, game.MetaGameInfos.WinnerId);
                Assert.Equal(game.Players[Me].Score, Mine(gameId).Players[Me].Score);
                // The first value is the other player's ranking points, the second the local
                // player's.
                Assert.Equal(new[] { 984, 1016 }, server.Read(s => new[] { s.Accounts[other.Id].RankingPoints, s.Accounts[Me].RankingPoints }));
                // Seat one (the other player) is shown first on the end screen.
                Assert.True(OnlineServer.RunUntil(() => Shown("playerTwoNewELO") == "1016", 10f));
                Assert.Equal("984", Shown("playerOneNewELO"));
                // The other player receives exactly one ranking message for the ended game.
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<EndOfGameRankingMessage>().Length == 1, 5f));
            }
        }

        [Fact]
        public void AFinishedGameWhoseReplayIsKeptIsReplayedFromTheListMoveByMove()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other).Single();
                // The other player's move leaves the game waiting for the local player, which the
                // badge counts as 1.
                other.Game<GameCommandReplySignal>("RequestPlaceWorker", new RequestPlaceWorkerSignal { GameId = gameId, ActionFieldType = ActionFieldType.Forestry });
                other.Game<GameCommandReplySignal>("RequestEndAction", new RequestEndActionSignal { GameId = gameId });
                // The badge counts the game that now waits for the player.
                Assert.True(OnlineServer.RunUntil(() => Online.OpenGamesCount.text == "1" && Online.OpenGamesBadge.activeSelf, 10f));
                Assert.True(Open(server, gameId));
                Place(ActionFieldType.Quarry);
                EndTurn();
                // After the local move and end of turn, the server passes the turn back to the
                // other player.
                Assert.True(OnlineServer.RunUntil(() => server.Read(s => s.Games[gameId].CurrentPlayer) == other.Id, 10f));
                Click("Open Menu");
                Click("ToRunningGames");
                // Waits until the list shows the tile, so the surrender arrives while the list is
                // open.
                Tile(gameId);
                other.Game<EmptySignal>("Surrender", new GuidSignal(gameId));
                // The server's copy of the ended game, kept for comparison with the replay.
                var ended = server.Read(s => s.Games[gameId]);
                Assert.True(server.Read(s => s.Accounts[Me].Replays.Contains(gameId)));
                Assert.True(OnlineServer.RunUntil(() => Online.Tiles[gameId].ActionPending.text == ScriptLocalization.Get("Game Ended"), 10f));
                // Once the game has ended, nothing waits for the player and the badge hides.
                Assert.True(OnlineServer.RunUntil(() => Online.OpenGamesCount.text == "0" && !Online.OpenGamesBadge.activeSelf, 10f));

                // Clicking the ended game's tile opens it as a replay.
                Click(Tile(gameId));

                Assert.True(OnlineServer.RunUntil(() => ReplayManager.Instance.Controls.activeInHierarchy, 30f));
                var shown = Mine(gameId);
                Assert.Equal(GameType.Replay, shown.MetaGameInfos.GameType);
                // The other player's move shows before the player's own.
                Assert.True(OnlineServer.RunUntil(() => shown.ActionFields[ActionFieldType.Forestry].OccupiedBy == other.Id, 10f));
                // At this point the replay shows only the other player's move. The local move on
                // Quarry is still to come.
                Assert.Equal(Guid.Empty, shown.ActionFields[ActionFieldType.Quarry].OccupiedBy);
                // To the last recorded move (the surrender is none): where the ended game stood.
                Assert.True(OnlineServer.RunUntil(() => SameState(shown, ended, false), 10f));
                // Besides SameState, the local player's stone in the replay must match the ended
                // game's.
                Assert.Equal(ended.Players[Me].Farm.RessourcePool.Ressources[RessourceType.Stone], shown.Players[Me].Farm.RessourcePool.Ressources[RessourceType.Stone]);

                // Leaving the replay hides its controls; the list's back button leads to the menu.
                Click("Open Menu");
                Click("ToRunningGames");
                // Going back to the list hides the replay controls.
                Assert.False(ReplayManager.Instance.Controls.activeSelf);
                Click("RunningGamesBack");
                // The back button leads to the main menu and hides the games list.
                Assert.True(OnlineServer.RunUntil(() => Host.Find("MainMenu") != null && !Online.GamesList.gameObject.activeInHierarchy, 10f));
            }
        }

        [Fact]
        public void ASurrenderFromTheListIsAskedAndTheOpponentWins()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other).Single();
                ShowList();

                // The tile's own SurrenderButton asks first, with the localized "Surrender Popup"
                // question.
                Click(Tile(gameId).SurrenderButton);
                Assert.Equal(ScriptLocalization.Get("Surrender Popup"), Shown("QuestionText"));
                Click("YesButton");

                Assert.True(OnlineServer.RunUntil(() => Online.Tiles.ContainsKey(gameId) && Online.Tiles[gameId].ActionPending.text == ScriptLocalization.Get("Game Ended"), 10f));
                // Giving up makes the other player the winner on the server.
                Assert.Equal(other.Id, server.Read(s => s.Games[gameId].MetaGameInfos.WinnerId));
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<EndOfGameRankingMessage>().Length == 1, 5f));
            }
        }

        [Fact]
        public void ASurrenderInTheOpenGameEndsItOnTheServerAndShowsItsEnd()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                // Two games are paired so that a second one is still running after the first ends.
                var games = Pair(server, other, 2);
                var gameId = games[0];
                Assert.True(Open(server, gameId));

                Click("Open Menu");
                Click("Surrender");
                Click("YesButton");

                Assert.True(OnlineServer.RunUntil(() => Host.Find("EndGameScreen") != null, 10f));
                Assert.Equal(other.Id, server.Read(s => s.Games[gameId].MetaGameInfos.WinnerId));
                Assert.Equal(other.Id, Mine(gameId).MetaGameInfos.WinnerId);

                // The other player gives up the second game while the player has it open: it ends
                // here too, with the end screen naming who gave up.
                Click("endButton");
                // After the end screen, RunningGames leads to the list, where the second game's
                // tile is clicked.
                Click("RunningGames");
                Click(Tile(games[1]));
                Assert.True(Reloaded(server, games[1]));
                other.Game<EmptySignal>("Surrender", new GuidSignal(games[1]));
                var name = server.Read(s => s.Games[games[1]].Players[other.Id].Name);
                Assert.True(OnlineServer.RunUntil(() => Host.Find("EndGameScreen") != null
                    && Shown("titleText") == string.Format(ScriptLocalization.Get("Game Over Surrender"), name), 10f));
                Assert.True(Mine(games[1]).MetaGameInfos.GameEnded);
                Assert.Equal(Me, Mine(games[1]).MetaGameInfos.WinnerId);
            }
        }

        [Fact]
        public void AnOpponentOutOfTimeIsClaimedInTheOpenGameAndLeavingTheEndScreenArchivesIt()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other).Single();
                // Inside server.Read, the game's due time is set one minute in the past, so the
                // other player, who is on the move, is out of time.
                server.Read(s => s.Games[gameId].MetaGameInfos.NextTurnDueTime = DateTime.UtcNow.AddMinutes(-1));
                Assert.True(Open(server, gameId));

                var panel = TopPanelManager.Instance;
                // The top panel shows VictoryButton and the localized "Out of Time" text instead
                // of the timer.
                Assert.True(OnlineServer.RunUntil(() => panel.VictoryButton.activeSelf, 5f));
                Assert.Equal(ScriptLocalization.Get("Out of Time"), panel.timer.text);
                Click("VictoryButton");

                Assert.True(OnlineServer.RunUntil(() => panel.State == GameState.GameEnded, 10f));
                Assert.Equal(Me, server.Read(s => s.Games[gameId].MetaGameInfos.WinnerId));
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<EndGameBecauseOfDueTimeMessage>().Length == 1, 5f));

                // Leaving the end screen with its replay toggle left off archives the game and
                // drops its replay from the account; the other player still has both.
                Click("endButton");
                // The local account lists the game as archived and no longer holds its replay.
                Assert.True(OnlineServer.RunUntil(() => server.Read(s => s.Accounts[Me].Archived.Contains(gameId) && !s.Accounts[Me].Replays.Contains(gameId)), 10f));
                // For the other player, the game still counts among the unarchived ended games.
                Assert.Single(other.Game<MyGamesReplySignal<Game>>("MyGames", new EmptySignal()).UnarchivedEndedGames);
                Assert.True(server.Read(s => s.Accounts[other.Id].Replays.Contains(gameId)));
            }
        }

        [Fact]
        public void AnOpponentOutOfTimeIsClaimedFromTheList()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                var gameId = Pair(server, other).Single();
                // The other player is on the move and still has time: no claim.
                Assert.False(Online.Tiles[gameId].VictoryButton.gameObject.activeSelf);

                server.Read(s => s.Games[gameId].MetaGameInfos.NextTurnDueTime = DateTime.UtcNow.AddMinutes(-1));
                ShowList();
                // After the due time is moved into the past, the tile's VictoryButton claims the
                // win from the list.
                Click(Tile(gameId).VictoryButton);

                Assert.True(OnlineServer.RunUntil(() => Online.Tiles.ContainsKey(gameId) && Online.Tiles[gameId].ActionPending.text == ScriptLocalization.Get("Game Ended"), 10f));
                Assert.Equal(Me, server.Read(s => s.Games[gameId].MetaGameInfos.WinnerId));
                Assert.True(OnlineServer.RunUntil(() => other.ReceivedOf<EndGameBecauseOfDueTimeMessage>().Length == 1, 5f));
                Assert.Equal(1, other.ReceivedOf<EndGameBecauseOfDueTimeMessage>()[0].Winner);
            }
        }
    }
}
