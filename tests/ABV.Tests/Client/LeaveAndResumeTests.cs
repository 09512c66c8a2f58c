using System.IO;
using System.Linq;
using Assets._GarvoVoLibs.Net;
using ABV.Tests.Online;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace ABV.Tests.Client
{
    /// <summary>
    /// The ways out of a game and back into it, through the start's scene: leaving a local game
    /// saves it, the saved game is listed and reopened after a restart, surrendering, and the
    /// question before quitting.
    /// </summary>
    public class LeaveAndResumeTests
    {
        private static string Shown(string name)
        {
            return Host.Find(name).GetComponent<Text>().text;
        }

        /// <summary>The worker piece the player at this device can place, if any.</summary>
        private static HUDObjectDragHandler Worker()
        {
            return Object.FindObjectsOfType<HUDObjectDragHandler>().FirstOrDefault(w => w.name.StartsWith("Worker"));
        }

        /// <summary>The player at this device places a worker on a free simple field.</summary>
        private static ActionFieldType PlaceAWorker(Game game)
        {
            var free = new[] { ActionFieldType.Forestry, ActionFieldType.Farm, ActionFieldType.Quarry, ActionFieldType.CollectionSite }
                .First(f => game.ActionFields[f].OccupiedBy == System.Guid.Empty);
            Host.Execute("drag #" + Worker().gameObject.GetInstanceID() + " #" + DorfManager.Instance.DropHandlers[(int)free].gameObject.GetInstanceID());
            Assert.Equal("ok", Host.Execute("click Confirm"));
            Host.Wait(6);
            return free;
        }

        [Fact]
        public void LeavingALocalGameForTheMainMenuSavesIt()
        {
            var game = LocalGameTests.StartLocalGame();
            Assert.Equal("ok", Host.Execute("click Open Menu"));
            Assert.Equal("ok", Host.Execute("click ToMainMenu"));
            Host.Wait(3);

            Assert.NotNull(Host.Find("LocalGame"));
            Assert.Equal(System.Guid.Empty, GameHolder.Instance.CurrentGameGuid);
            var saved = JsonHelper.Deserialize<Game>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "games", game.Id + ".gam")));
            Assert.Equal(game.CurrentPlayer, saved.CurrentPlayer);
        }

        [Fact]
        public void ASavedGameIsListedAfterARestartAndReopensWhereItWasLeft()
        {
            var game = LocalGameTests.StartLocalGame();
            var me = GameHolder.Instance.GetCurrentGameData().LocalPlayers.Single();
            var taken = PlaceAWorker(game);
            var wood = game.Players[me].Farm.RessourcePool.Ressources.ToDictionary(r => r.Key, r => r.Value);
            Host.Execute("click Open Menu");
            Host.Execute("click ToMainMenu");
            Host.Wait(3);

            SceneFixture.Start(Application.persistentDataPath);
            Host.Wait(2);
            Host.Execute("click Continue");
            Host.Wait(3);
            Assert.Equal("ok", Host.Execute("click RunningGames"));
            Host.Wait(2);
            Assert.EndsWith("(AI)", Shown("OppenentName"));
            Assert.Equal("Round 1", Shown("Turn"));
            Assert.Equal(ScriptLocalization.Get(game.CurrentPlayer == me ? "Waiting for Action" : "Waiting for Opponent"), Shown("ActionPending"));

            Assert.Equal("ok", Host.Execute("click RunningGame(Clone)"));
            Host.Wait(8);
            var reopened = GameHolder.Instance.GetCurrentGameData();
            Assert.Equal(game.Id, reopened.Data.Id);
            Assert.Equal(new[] { me }, reopened.LocalPlayers);
            Assert.Equal(wood, reopened.Data.Players[me].Farm.RessourcePool.Ressources);
            Assert.Equal(me, reopened.Data.ActionFields[taken].OccupiedBy);
            Assert.Contains("roundIndicator \"Round 1 of 8\"", Host.Execute("show"));

            // It plays on: the turn ends, the computer places, and the player's next worker earns.
            Assert.Equal("ok", Host.Execute("click End Turn"));
            Assert.True(OnlineServer.RunUntil(() => reopened.Data.CurrentPlayer == me && Worker() != null, 30));
            var before = reopened.Data.Players[me].Farm.RessourcePool.Ressources.Values.Sum();
            PlaceAWorker(reopened.Data);
            Assert.True(reopened.Data.Players[me].Farm.RessourcePool.Ressources.Values.Sum() > before);
        }

        /// <summary>The player places workers and ends turns until the round begins and the player's workers are offered.</summary>
        private static void PlayToRound(int round)
        {
            var data = GameHolder.Instance.GetCurrentGameData();
            for (var i = 0; i < 100 && !(data.Data.CurrentRound == round && Worker() != null); i++)
            {
                if (Worker() != null) PlaceAWorker(data.Data);
                else if (Host.Find("End Turn") != null) Host.Execute("click End Turn");
                Host.Wait(2);
            }
            Assert.Equal(round, data.Data.CurrentRound);
        }

        /// <summary>
        /// Left at the start of a round, and on the player's turn after the computer's move, the
        /// game reopens offering the workers alone, as it did when it was left, and plays on.
        /// </summary>
        [Fact]
        public void AGameLeftOnThePlayersTurnReopensWithItsWorkersAloneAndPlaysOnToTheNextRound()
        {
            LocalGameTests.StartLocalGame();
            PlayToRound(1);
            foreach (var leftAt in new[] { "round start", "after the computer's move" })
            {
                LeaveAndReopen();
                Assert.True(Worker() != null, leftAt);
                Assert.True(Host.Find("End Turn") == null, leftAt);
                var game = GameHolder.Instance.GetCurrentGameData().Data;
                PlaceAWorker(game);
                Host.Execute("click End Turn");
                Assert.True(OnlineServer.RunUntil(() => game.CurrentPlayer == GameHolder.Instance.GetCurrentGameData().LocalPlayers.Single() && Worker() != null, 30));
            }
            PlayToRound(2);
        }

        /// <summary>
        /// Two players at this device: left after the second player's worker, the game reopens
        /// with that player's End Turn, as it was left, and the first player's workers after it.
        /// </summary>
        [Fact]
        public void AGameLeftAfterTheSecondPlayersWorkerReopensWithItsEndTurn()
        {
            SceneFixture.Start();
            LocalGameTests.OpenMenu();
            Host.Execute("click TwoPlayers");
            Host.Wait(1);
            Host.Execute("click ContinueNewGame");
            Host.Wait(8);
            var first = GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer;
            PlaceAWorker(GameHolder.Instance.GetCurrentGameData().Data);
            Host.Execute("click End Turn");
            Host.Wait(6);
            PlaceAWorker(GameHolder.Instance.GetCurrentGameData().Data);

            LeaveAndReopen();
            Assert.Equal("ok", Host.Execute("click End Turn"));
            Host.Wait(6);
            Assert.Equal(first, GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer);
            Assert.NotNull(Worker());
        }

        /// <summary>Leaves the game for the menu, starts the program again and reopens the game from the list.</summary>
        private static void LeaveAndReopen()
        {
            Host.Execute("click Open Menu");
            Host.Execute("click ToMainMenu");
            Host.Wait(3);
            SceneFixture.Start(Application.persistentDataPath);
            LocalGameTests.OpenMenu();
            Host.Execute("click RunningGames");
            Host.Wait(2);
            Assert.Equal("ok", Host.Execute("click RunningGame(Clone)"));
            Host.Wait(8);
        }

        [Fact]
        public void SurrenderingAfterTheQuestionShowsTheOpponentAsWinner()
        {
            var game = LocalGameTests.StartLocalGame();
            var opponent = GameHolder.Instance.GetCurrentGameData().AiPlayers.Single();
            Host.Execute("click Open Menu");
            Assert.Equal("ok", Host.Execute("click Surrender"));
            Assert.Equal("Do you really want to surrender?", Shown("QuestionText"));
            Assert.Equal("ok", Host.Execute("click YesButton"));
            Host.Wait(8);

            Assert.Equal(opponent, game.MetaGameInfos.WinnerId);
            Assert.Equal(game.Players[game.Players.Keys.First(id => id != opponent)].Name + " surrendered.", Shown("titleText"));
            Assert.NotNull(Host.Find(game.PlayerTwoID == opponent ? "playerTwoVictoryImage" : "playerOneVictoryImage"));
        }

        [Fact]
        public void BackInTheMenuAsksWhetherToQuitYesEndsTheProgramNoStays()
        {
            SceneFixture.Start();
            Host.Wait(2);
            Host.Execute("click Continue");
            Host.Wait(3);
            Assert.Equal("ok", Host.Execute("click Quit"));
            Assert.Equal("Do you really want to quit the game?", Shown("QuestionText"));
            Assert.Equal("ok", Host.Execute("click NoButton"));
            Assert.Null(Host.Find("QuestionText"));
            Assert.True(Host.Running);

            Assert.Equal("ok", Host.Execute("key Escape"));
            Assert.Equal("Do you really want to quit the game?", Shown("QuestionText"));
            var output = new StringWriter();
            Host.Run(new StringReader("click YesButton\nshow\n"), output);
            Assert.Equal("ok", output.ToString().Trim());
            Assert.False(Host.Running);
        }
    }
}
