/*
 * Drives the farm screen with clicks and drags to check help and choice dialogs. The quarry's info
 * button opens the info screen with the field's localized name. Clicking the farm field that holds
 * the dwelling shows its help, and the fortress field's info button opens a chooser with one card
 * per available special building. A second test seeds wood, stone and reed, builds the expansion's
 * Zuchtstation and picks an animal. Press sends each named click through Host.Execute and then
 * calls Host.Wait(1), so the screen has changed before the next assertion.
 */
using System.Linq;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using UnityEngine.StandIn;
using Xunit;

namespace ABV.Tests.Farm
{
    public class HelpAndChoiceTests
    {
        /// <summary>
        /// A field's help, a building's help (clicking the dwelling on the farm) and the special
        /// buildings to browse, each closed with its button.
        /// </summary>
        [Fact]
        public void HelpOfAFieldAndABuildingAndTheBuildingsToBrowse()
        {
            var game = FarmGame.Start();
            // DropHandlers is indexed by the integer value of ActionFieldType, so the cast picks
            // the quarry's handler. The info button is found among that handler's children.
            var info = DorfManager.Instance.DropHandlers[(int)ActionFieldType.Quarry].GetComponentInChildren<ActionfieldInfoButton>();
            FarmGame.Click(info);
            Assert.Contains(ScriptLocalization.Get("FieldQuarry_Name"), FarmGame.Shown(InfoScreen.Instance));
            Press("Close Info");
            Assert.Null(Host.Find("Info Screen"));

            // Switches from the village to the left player's farm so that the dwelling's farm
            // field can be clicked.
            Press("leftPlayerFarmButton");
            FarmGame.Click(game.Field(game.Dwelling.Id));
            var help = FarmGame.Shown(InfoScreen.Instance);
            Assert.Contains("title \"Dwelling\"", help);
            Assert.Contains("content \"0 points. Room for 1 animal. Every farm starts with it.\"", help);
            // Every building has its name and its help among the game's texts.
            var terms = System.Enum.GetNames(typeof(BuildingType)).Skip(1).SelectMany(b => new[] { "Building" + b + "_Name", "Building" + b });
            // A Get result equal to the term itself counts as a missing text here.
            Assert.All(terms, term => Assert.NotEqual(term, ScriptLocalization.Get(term)));
            Press("Close Info");
            Press("leftPlayerVillageButton");

            FarmGame.Click(DorfManager.Instance.DropHandlers[(int)ActionFieldType.Fortress].GetComponentInChildren<ActionfieldInfoButton>());
            var cards = SpecialBuildingChooserManager.Instance.Content.GetComponentsInChildren<SpecialBuildingChoiceButton>();
            // Opened from the info button, the chooser is only for browsing: it holds one card per
            // entry in AvailableBuildings, and no card's Button is interactable.
            Assert.Equal(game.Game.AvailableBuildings.Count, cards.Length);
            Assert.All(cards, c => Assert.False(c.GetComponent<UnityEngine.UI.Button>().interactable));
            Press("Close Chooser");
            Assert.Null(Host.Find("Special Building Chooser"));
        }

        static void Press(string button)
        {
            // Any reply other than "ok" fails the test before the wait runs.
            Assert.Equal("ok", Host.Execute("click " + button));
            Host.Wait(1);
        }

        /// <summary>The expansion's Zuchtstation: once built, an animal of choice is earned.</summary>
        [Fact]
        public void AnAnimalOfChoiceIsEarned()
        {
            // The setup callback gives the local player 5 wood, 5 stone and 5 reed before play.
            // The Zuchtstation is offered only in a game started with expansion: true.
            var game = FarmGame.Start(me =>
            {
                foreach (var kind in new[] { RessourceType.Wood, RessourceType.Stone, RessourceType.Reed })
                {
                    me.Farm.RessourcePool.Ressources[kind] = 5;
                }
            }, expansion: true);
            game.ChooseBuilding(BuildingType.Zuchtstation);
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(BuildingPlacementManager.Instance), game.Field(game.FarField.Id));
            game.Confirm();

            // Piece returns one animal button, whichever kind it is. After the wait, the pool must
            // hold exactly one animal in total.
            FarmGame.Click(FarmGame.Piece<AnimalButton>(AnimalChoiceManager.Instance));
            Host.Wait(3);
            Assert.Equal(1, game.Me.Farm.RessourcePool.Animals.Values.Sum());
        }
    }
}
