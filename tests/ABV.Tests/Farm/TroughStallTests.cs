/*
 * Places farm pieces by dragging them from a placement manager onto a farm field and confirming.
 * Each result is checked twice: in the model through the field's FarmFields entry, and on screen
 * through game.Draws. The trough test takes the FutterTrog village field. The stall test takes
 * Stallstallung, ends the action and waits for the next turn, then upgrades the same field to
 * Liegestallung and picks wood when asked for a resource.
 */
using System.Linq;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using UnityEngine.StandIn;
using Xunit;

namespace ABV.Tests.Farm
{
    public class TroughStallTests
    {
        [Fact]
        public void TroughIsDraggedOntoAFieldAndStandsThereOnConfirm()
        {
            var game = FarmGame.Start();
            game.TakeField(ActionFieldType.FutterTrog);
            // The FarField id is kept so that the checks and the later upgrade all target the same
            // field.
            var field = game.FarField.Id;

            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(FuttertrogPlacementManager.Instance), game.Field(field));
            game.Confirm();

            Assert.True(game.Me.Farm.FarmFields[field].FutterTrog);
            Assert.True(game.Draws(field, "FutterTrog"));
        }

        /// <summary>
        /// A stall is built on the stall field, then upgraded to a Liegestallung from the chooser on
        /// the player's next turn, paid in wood rather than stone when asked.
        /// </summary>
        [Fact]
        public void StallIsBuiltThenUpgradedAndPaidInTheChosenResource()
        {
            // Seeds 8 stone, 5 wood and 1 reed.
            var game = FarmGame.Start(me =>
            {
                me.Farm.RessourcePool.Ressources[RessourceType.Stone] = 8;
                me.Farm.RessourcePool.Ressources[RessourceType.Wood] = 5;
                me.Farm.RessourcePool.Ressources[RessourceType.Reed] = 1;
            });
            game.TakeField(ActionFieldType.Stallstallung);
            var field = game.FarField.Id;
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(BuildingPlacementManager.Instance), game.Field(field));
            game.Confirm();
            Assert.Equal(BuildingType.Stall, game.Me.Farm.FarmFields[field].Building);
            Assert.True(game.Draws(field, "Stall"));

            // The upgrade is chosen on the player's next turn, so the current action is ended and
            // that turn awaited first.
            game.EndActionAndWaitForTurn();
            game.ChooseBuilding(BuildingType.Liegestallung);
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(StallUpgradePlacementManager.Instance), game.Field(field));
            game.Confirm();
            // Piece finds a single RessourceButton. Its parent holds all the offered buttons, and
            // Single fails unless exactly one of them is the wood button.
            FarmGame.Click(FarmGame.Piece<RessourceButton>(RessourceChoiceManager.Instance).transform.parent.GetComponentsInChildren<RessourceButton>()
                .Single(b => b.RessourceType == RessourceType.Wood));
            Host.Wait(3);

            Assert.Equal(BuildingType.Liegestallung, game.Me.Farm.FarmFields[field].Building);
            Assert.True(game.Draws(field, "Liegestallung"));
            // Starting from 8 stone and 5 wood, the stall and its upgrade together leave 0 wood
            // and 5 stone, so 5 wood and 3 stone were spent.
            Assert.Equal(0, game.Me.Farm.RessourcePool.Ressources[RessourceType.Wood]);
            Assert.Equal(5, game.Me.Farm.RessourcePool.Ressources[RessourceType.Stone]);
        }
    }
}
