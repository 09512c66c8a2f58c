using System.Linq;
using ABV.Tests.Farm;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace ABV.Tests.Tutorial
{
    /// <summary>
    /// The tutorial's jobs, from the menu's tutorial entry in the start's scene.
    /// </summary>
    public class TutorialTests
    {
        static readonly string NextSection = ScriptLocalization.Get("Continue to next tutorial section");

        /// <summary>
        /// Each step shows its text with "k/n"; a telling step moves on with a click, an asking
        /// step only with its own action (the other farm, another village field are refused);
        /// each section ends with the question, whose yes starts the next; the last step ends it.
        /// </summary>
        [Fact]
        public void FromTheBeginningEachStepShowsItsTextAcceptsOnlyItsActionAndSectionsEndWithTheQuestion()
        {
            TutorialPlay.Start();
            Assert.Equal((ScriptLocalization.Get("Tut001"), "1/19"), (TutorialPlay.Text, TutorialPlay.Progress));
            TutorialPlay.Next();
            Assert.Equal((ScriptLocalization.Get("Tut002"), "2/19", 2), (TutorialPlay.Text, TutorialPlay.Progress, TutorialPlay.Step));
            Assert.True(TutorialScreenManager.Instance.LeftPlayerHighlightVillage.activeSelf);
            TutorialPlay.Do("click rightPlayerFarmButton");
            Assert.Equal(2, TutorialPlay.Step);
            TutorialPlay.Act();
            Assert.Equal((ScriptLocalization.Get("Tut003"), "3/19"), (TutorialPlay.Text, TutorialPlay.Progress));

            TutorialPlay.PlayUntil(() => false);
            Assert.Equal(NextSection, TutorialPlay.Question);
            TutorialPlay.Answer(true);
            Assert.Equal((ScriptLocalization.Get("Tut020"), "1/24"), (TutorialPlay.Text, TutorialPlay.Progress));

            TutorialPlay.PlayUntil(() => TutorialPlay.Step == 22);
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(WorkerPlacementManager.Instance), DorfManager.Instance.DropHandlers[(int)ActionFieldType.Quarry]);
            Host.Wait(2);
            Assert.Equal((22, 3), (TutorialPlay.Step, TutorialPlay.Me.ActionsLeft));
            TutorialPlay.Act();
            Assert.Equal(TutorialPlay.Me.Id, TutorialPlay.Game.ActionFields[ActionFieldType.Forestry].OccupiedBy);
            Assert.Equal("4/24", TutorialPlay.Progress);

            TutorialPlay.PlayUntil(() => false);
            Assert.Equal(NextSection, TutorialPlay.Question);
            Assert.True(TutorialPlay.Me.Farm.FarmFieldBorders[28].Occupied && TutorialPlay.Me.Farm.FarmFields[9].FutterTrog);

            // The player places no animal before step 77: the rules placed the earned ones at the
            // round ends, so steps 75 and 76 find a sheep and a pig on the farm.
            TutorialPlay.Answer(true);
            TutorialPlay.PlayUntil(() => TutorialPlay.Step == 75);
            Assert.True(TutorialPlay.Me.Farm.PlacedAnimals[AnimalType.Sheep] > 0 && TutorialPlay.Me.Farm.PlacedAnimals[AnimalType.Pig] > 0);
            TutorialPlay.PlayUntil(() => GameHolder.Instance.GetCurrentGameData() == null);
            Assert.Equal(1, PlayerPrefs.GetInt("Tutorial", 0));
        }

        /// <summary>Checkpoint 1 starts the second section on a new game, checkpoint 2 the third on its prepared farm.</summary>
        [Fact]
        public void TheCheckpointsStartTheirSectionsOnTheirGames()
        {
            TutorialPlay.Start("Tutorial Checkpoint 1");
            Assert.Equal((ScriptLocalization.Get("Tut020"), "1/24", 0), (TutorialPlay.Text, TutorialPlay.Progress, TutorialPlay.Game.CurrentRound));
            Assert.DoesNotContain(TutorialPlay.Me.Farm.FarmFieldBorders.Values, b => b.Occupied);

            TutorialPlay.Start("Tutorial Checkpoint 2");
            Assert.Equal((ScriptLocalization.Get("Tut045"), "1/35"), (TutorialPlay.Text, TutorialPlay.Progress));
            var farm = TutorialPlay.Me.Farm;
            Assert.True(farm.FarmFields[9].FutterTrog && farm.FarmFieldBorders[24].Occupied);
            Assert.Equal((3, 1), (farm.FarmFields[9].CurrentAnimalsPresent[AnimalType.Sheep], farm.FarmFields[3].CurrentAnimalsPresent[AnimalType.Pig]));
            // The prepared 3 wood and the first refill's 3.
            Assert.Equal(6, TutorialPlay.Game.ActionFields[ActionFieldType.Forestry].RessourcePool.Ressources[RessourceType.Wood]);
            // The farm is out of view (the village is shown), but its sheep are drawn on it.
            Assert.Equal(1, TutorialPlay.Field(9).gameObject.GetComponentsInChildren(typeof(Animal3DDragHandler), true)
                .Cast<Animal3DDragHandler>().Count(a => a.gameObject.activeSelf && a.AnimalType == AnimalType.Sheep));
        }

        /// <summary>Exit asks first: no stays in the tutorial, yes returns to the menu without marking it done.</summary>
        [Fact]
        public void ExitingAsksFirstThenReturnsToTheMenu()
        {
            TutorialPlay.Start();
            TutorialPlay.Do("click Exit Tutorial");
            Assert.Equal(ScriptLocalization.Get("EndTutorialText"), TutorialPlay.Question);
            TutorialPlay.Answer(false);
            Assert.True(MainGameScreenManager.Instance.gameObject.activeSelf);

            TutorialPlay.Do("click Exit Tutorial");
            TutorialPlay.Answer(true);
            FarmGame.Until(() => Host.Find("Tutorial") != null);
            Assert.Null(GameHolder.Instance.GetCurrentGameData());
            Assert.Equal(0, PlayerPrefs.GetInt("Tutorial", 0));
            Assert.Equal(Color.white, TutorialMenuManager.Instance.TutorialImage.color);
        }

        /// <summary>The tutorial's scripted opponent is its own: a local game after it is against the computer player of one before it.</summary>
        [Fact]
        public void ALocalGameAfterTheTutorialIsAgainstTheSameComputerPlayerAsOneBefore()
        {
            var before = Client.LocalGameTests.StartLocalGame();
            var opponent = before.Players[GameHolder.Instance.GetCurrentGameData().AiPlayers.Single()].Name;
            Host.Execute("click Open Menu");
            Host.Execute("click ToMainMenu");
            FarmGame.Until(() => Host.Find("Tutorial") != null);
            Assert.Equal("ok", Host.Execute("click Tutorial"));
            FarmGame.Until(() => TutorialScreenManager.Instance.Shown);
            TutorialPlay.Do("click Exit Tutorial");
            Assert.Equal("ok", Host.Execute("click YesButton"));
            FarmGame.Until(() => Host.Find("LocalGame") != null);

            Host.Execute("click LocalGame");
            Host.Wait(1);
            Host.Execute("click ContinueNewGame");
            Host.Wait(8);
            var after = GameHolder.Instance.GetCurrentGameData();
            Assert.Equal(opponent, after.Data.Players[after.AiPlayers.Single()].Name);
        }

        /// <summary>The last step returns to the menu and marks the tutorial done: its entry greys, now and after a restart.</summary>
        [Fact]
        public void FinishingMarksTheTutorialDoneAndTheMenuEntryGreys()
        {
            TutorialPlay.Start("Tutorial Checkpoint 2");
            var data = Application.persistentDataPath;
            TutorialPlay.PlayUntil(() => GameHolder.Instance.GetCurrentGameData() == null);
            FarmGame.Until(() => Host.Find("Tutorial") != null);
            var grey = new Color(0.5f, 0.5f, 0.5f);
            Assert.Equal(grey, TutorialMenuManager.Instance.TutorialImage.color);

            SceneFixture.Start(data);
            Host.Wait(2);
            Host.Execute("click Continue");
            Host.Wait(3);
            Assert.Equal(grey, TutorialMenuManager.Instance.TutorialImage.color);
        }
    }
}
