/*
 * Drives the client scene the way a user would, through typed Host commands (click, drag by
 * instance ids, key, show) separated by Host.Wait pauses. It asserts on the objects Host.Find
 * returns and on the game data held by GameHolder. StartLocalGame and OpenMenu are shared steps
 * that take a freshly started scene past the intro to the menu or into a game. The game-playing
 * tests loop with a step cap: they place a worker when a worker piece is offered and click End
 * Turn when that button is present, until the game ends.
 */
using System.Linq;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace ABV.Tests.Client
{
    /// <summary>
    /// The client core's jobs, driven through the start's scene with the typed commands a user
    /// gives: the intro, the menu, and a local game against the computer to its end screen.
    /// </summary>
    public class LocalGameTests
    {
        /// <summary>
        /// Intro, menu, new local game (onNewGamePage may set its options): the game screen shows
        /// round 1. A start in a given data folder goes on from what it holds.
        /// </summary>
        public static Game StartLocalGame(System.Action onNewGamePage = null, string dataFolder = null)
        {
            SceneFixture.Start(dataFolder);
            OpenMenu();
            Assert.Equal("ok", Host.Execute("click LocalGame"));
            Host.Wait(1);
            // The hook runs while the new-game page is open, after its one-second wait and before
            // ContinueNewGame, so any options it sets are in place when the game is created.
            onNewGamePage?.Invoke();
            Assert.Equal("ok", Host.Execute("click ContinueNewGame"));
            Host.Wait(8);
            // Callers poll the returned game, for example for GameEnded, while the scene plays on.
            return GameHolder.Instance.GetCurrentGameData().Data;
        }

        /// <summary>From the intro of the started scene to the menu.</summary>
        internal static void OpenMenu()
        {
            // The waits let the intro finish before Continue is clicked and let the menu appear
            // afterwards; callers expect the menu to be up when this returns.
            Host.Wait(2);
            Assert.Equal("ok", Host.Execute("click Continue"));
            Host.Wait(3);
        }

        /// <summary>
        /// The intro shows no menu, top panel or profile; the menu's Profile button shows the
        /// profile page, and its back button hides it again.
        /// </summary>
        [Fact]
        public void TheIntroLeadsToTheMenu()
        {
            SceneFixture.Start();
            Host.Wait(2);
            Assert.Null(Host.Find("LocalGame"));
            // The intro is still up before Continue is clicked, so clicking the matchmaker button
            // yields an error reply instead of ok.
            Assert.StartsWith("error", Host.Execute("click MatchMakerButton"));
            Host.Execute("click Continue");
            Host.Wait(3);
            Assert.NotNull(Host.Find("LocalGame"));
            Assert.NotNull(Host.Find("MatchMakerButton"));
            Assert.Null(Host.Find("Intro"));

            // The profile page is recognised by its achievements display, which is absent until
            // Profile is clicked and gone again after ProfileBack.
            Assert.Null(Host.Find("AchievementsDisplay"));
            Assert.Equal("ok", Host.Execute("click Profile"));
            Host.Wait(1);
            Assert.NotNull(Host.Find("AchievementsDisplay"));
            Assert.Equal("ok", Host.Execute("click ProfileBack"));
            Host.Wait(1);
            Assert.Null(Host.Find("AchievementsDisplay"));
        }

        [Fact]
        public void ALocalGameOpensOnTheVillageInRoundOne()
        {
            var game = StartLocalGame();
            // show lists the scene's text elements; the round indicator must read round 1 of 8
            // when the game opens.
            Assert.Contains("roundIndicator \"Round 1 of 8\"", Host.Execute("show"));
            Assert.Equal("Village", Shown());
            // The village's forestry label must show the wood lying on the Forestry field, as the
            // game data holds it.
            Assert.Equal(game.ActionFields[ActionFieldType.Forestry].RessourcePool.Ressources[RessourceType.Wood].ToString(),
                Host.Find("Holz3Data").GetComponentInChildren<Text>().text);
        }

        [Fact]
        public void TheHumanAndTheComputerPlayTheGameToTheEndScreen()
        {
            var game = StartLocalGame();
            var me = GameHolder.Instance.GetCurrentGameData().LocalPlayers.Single();
            var fields = new[] { ActionFieldType.Forestry, ActionFieldType.Farm, ActionFieldType.CollectionSite, ActionFieldType.Quarry };
            var placed = false;
            // The step cap ends the loop if the game stalls, and the assertion after the loop then
            // fails instead of the test hanging.
            for (var step = 0; step < 400 && !game.MetaGameInfos.GameEnded; step++)
            {
                // placed limits the local player to one worker per turn; it is reset only when End
                // Turn is clicked.
                if (game.CurrentPlayer == me && game.GamePhase == GamePhase.WorkPhase && !placed)
                {
                    var worker = Object.FindObjectsOfType<HUDObjectDragHandler>().FirstOrDefault(w => w.name.StartsWith("Worker"));
                    var free = fields.FirstOrDefault(f => game.ActionFields[f].OccupiedBy == System.Guid.Empty);
                    if (worker != null)
                    {
                        var before = game.Players[me].Farm.RessourcePool.Ressources.Values.Sum();
                        // The drag command takes the worker's and the drop target's instance ids;
                        // the drop handlers are indexed by the field type's number.
                        Host.Execute("drag #" + worker.gameObject.GetInstanceID() + " #" + DorfManager.Instance.DropHandlers[(int)free].gameObject.GetInstanceID());
                        Host.Execute("click Confirm");
                        Host.Wait(3);
                        placed = true;
                        // Each of the four fields yields goods, so the player's total resource
                        // count must rise once the placement is confirmed.
                        Assert.True(game.Players[me].Farm.RessourcePool.Ressources.Values.Sum() > before);
                        continue;
                    }
                }
                // When it is not the local player's turn, or the worker is already placed, the
                // loop clicks End Turn if it is shown and otherwise just waits for the computer.
                var endTurn = Host.Find("End Turn");
                if (endTurn != null)
                {
                    Host.Execute("click End Turn");
                    placed = false;
                }
                Host.Wait(2);
            }
            Assert.True(game.MetaGameInfos.GameEnded);
            Host.Wait(5);
            var shown = Host.Execute("show");
            Assert.Contains("EndGameScreen", shown);
            // Scores are shown with one decimal, as ToString("F1") gives, so -12 becomes -12.0.
            Assert.Equal(game.Players[game.PlayerOneID].Score.ToString("F1"), Host.Find("playerOneTotalScore").GetComponent<Text>().text);

            // The board can be looked at; the end button leaves for the menu, which the end screen leaves.
            Assert.Equal("ok", Host.Execute("click ShowBoardButton"));
            // Showing the board hides Background and hiding it brings it back; that is how the two
            // states are told apart.
            Assert.Null(Host.Find("Background"));
            Assert.Equal("ok", Host.Execute("click HideBoardButton"));
            Assert.NotNull(Host.Find("Background"));
            Assert.Equal("ok", Host.Execute("click endButton"));
            Host.Wait(3);
            Assert.NotNull(Host.Find("LocalGame"));
            Assert.Null(Host.Find("EndGameScreen"));
        }
    
        /// <summary>
        /// Two players at this device take only goods and keep no animal: both end on the same
        /// score, and the end screen names the player without the start player token.
        /// </summary>
        [Fact]
        public void ADrawnGameShowsBothScoresAndTheTieBreaksWinner()
        {
            SceneFixture.Start();
            OpenMenu();
            Assert.Equal("ok", Host.Execute("click TwoPlayers"));
            Host.Wait(1);
            Host.Execute("click ContinueNewGame");
            Host.Wait(8);
            var game = GameHolder.Instance.GetCurrentGameData().Data;
            var fields = new[] { ActionFieldType.Forestry, ActionFieldType.Farm, ActionFieldType.CollectionSite, ActionFieldType.Quarry,
                ActionFieldType.ClayPit, ActionFieldType.Breeding, ActionFieldType.Swamp, ActionFieldType.Fishing };
            // Both players sit at this device, so whichever player is current places from the same
            // list of eight fields; the step cap works as above.
            for (var step = 0; step < 600 && !game.MetaGameInfos.GameEnded; step++)
            {
                var worker = Object.FindObjectsOfType<HUDObjectDragHandler>().FirstOrDefault(w => w.name.StartsWith("Worker"));
                // WorkerPlaced stops a second placement in the same turn, because the worker piece
                // may still be found after one has been placed.
                if (worker != null && !game.PlayerRoundDescriptions[game.CurrentPlayer].WorkerPlaced)
                {
                    // First throws if all eight fields are occupied, which would fail the test.
                    var free = fields.First(f => game.ActionFields[f].OccupiedBy == System.Guid.Empty);
                    Host.Execute("drag #" + worker.gameObject.GetInstanceID() + " #" + DorfManager.Instance.DropHandlers[(int)free].gameObject.GetInstanceID());
                    Host.Execute("click Confirm");
                }
                else if (Host.Find("End Turn") != null)
                {
                    Host.Execute("click End Turn");
                }
                Host.Wait(2);
            }
            Assert.True(game.MetaGameInfos.GameEnded);
            Host.Wait(5);
            // With equal scores the winner must be the player who does not hold the start player
            // token.
            var winner = game.Players[game.MetaGameInfos.WinnerId];
            Assert.NotEqual(game.StartPlayer, winner.Id);
            Assert.Equal(winner.Name + " wins with -12 points!", Host.Find("titleText").GetComponent<Text>().text);
            // Both totals read -12.0, so the title's winner comes from the tie-break and not from
            // a higher score.
            Assert.Equal("-12.0", Host.Find("playerOneTotalScore").GetComponent<Text>().text);
            Assert.Equal("-12.0", Host.Find("playerTwoTotalScore").GetComponent<Text>().text);
            Assert.NotNull(Host.Find(winner.Id == game.PlayerOneID ? "playerOneVictoryImage" : "playerTwoVictoryImage"));
        }

        /// <summary>Which of the farms and the village the game screen shows.</summary>
        static string Shown() => string.Join(", ", new[] { "Left Farm", "Village", "Right Farm" }.Where(part => Host.Find(part) != null));

        [Fact]
        public void KeysAAndDAndTheViewButtonsSwitchBetweenTheFarmsAndTheVillage()
        {
            StartLocalGame();
            // The first A moves from the village to the left farm, a second A goes back to the
            // village, and D then shows the right farm; the farm and village buttons swap with
            // each view.
            Host.Execute("key A");
            Host.Wait(1);
            Assert.NotNull(Host.Find("leftPlayerVillageButton"));
            Assert.Null(Host.Find("leftPlayerFarmButton"));
            Assert.Equal("Left Farm", Shown());
            Host.Execute("key A");
            Host.Wait(1);
            Assert.NotNull(Host.Find("leftPlayerFarmButton"));
            Assert.Equal("Village", Shown());
            Host.Execute("key D");
            Host.Wait(1);
            Assert.NotNull(Host.Find("rightPlayerVillageButton"));
            Assert.NotNull(Host.Find("leftPlayerFarmButton"));
            Assert.Equal("Right Farm", Shown());
            Assert.Equal("ok", Host.Execute("click rightPlayerVillageButton"));
            Host.Wait(1);
            Assert.NotNull(Host.Find("rightPlayerFarmButton"));
            // Clicking the left farm button while the right farm is shown goes straight to the
            // left farm.
            Assert.Equal("ok", Host.Execute("click leftPlayerFarmButton"));
            Host.Wait(1);
            Assert.NotNull(Host.Find("leftPlayerVillageButton"));
            Assert.Equal("Left Farm", Shown());
        }

        [Fact]
        public void TheScoreBreakdownShowsThePlayersScoreParts()
        {
            var game = StartLocalGame();
            var me = game.Players[GameHolder.Instance.GetCurrentGameData().LocalPlayers.Single()];
            Assert.Null(Host.Find("Score Display"));
            Assert.Equal("ok", Host.Execute("click Left Score"));
            Host.Wait(1);
            var panel = Object.FindObjectOfType<ScoreDisplayManager>().transform;
            // The panel's total uses the same one-decimal format as the end screen.
            Assert.Equal(me.Score.ToString("F1"), panel.Find("TotalScore").GetComponent<Text>().text);
            // The sheep line joins the count score and the bonus score with a plus sign, for
            // example 2 + 1.
            Assert.Equal(me.ABVScoreDetail.AnimalCountScores[AnimalType.Sheep] + " + " + me.ABVScoreDetail.AnimalBonusScores[AnimalType.Sheep],
                panel.Find("SheepScore").GetComponent<Text>().text);
            Assert.Equal("ok", Host.Execute("click Close Score"));
            Host.Wait(1);
            // Close Score removes the panel, so it is absent again as before it was opened.
            Assert.Null(Host.Find("Score Display"));
        }
    }
}
