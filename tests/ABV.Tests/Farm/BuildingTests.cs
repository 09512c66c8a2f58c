/*
 * Plays building actions through the real screen and checks both the farm model and what each
 * field draws. The scenarios are a refused drop, two buildings whose action buttons are then used,
 * a dwelling upgrade and a farm extension. Give fills the starting pool so the buildings can be
 * afforded. Every scenario runs through a worker action first, then drags or clicks, then waits
 * for the screen to settle before asserting.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace ABV.Tests.Farm
{
    public class BuildingTests
    {
        /// <summary>
        /// Passed to FarmGame.Start as its setup, so the five of each resource exist before the
        /// first move.
        /// </summary>
        static void Give(Player me)
        {
            foreach (var kind in new[] { RessourceType.Wood, RessourceType.Stone, RessourceType.Reed })
            {
                me.Farm.RessourcePool.Ressources[kind] = 5;
            }
        }

        /// <summary>
        /// A building dropped on a field it may not stand on (the dwelling's) is refused and the piece
        /// comes back for another try; once built, the Kehlhof's effect is an action button that
        /// earns a resource of choice.
        /// </summary>
        [Fact]
        public void RefusedFieldKeepsThePieceAndTheBuiltKehlhofGivesAResourceOfChoice()
        {
            var game = FarmGame.Start(Give);
            game.ChooseBuilding(BuildingType.Kehlhof);

            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(BuildingPlacementManager.Instance), game.Field(game.Dwelling.Id));
            Host.Wait(1);
            // The dwelling is unchanged, and the next line checks that the Kehlhof piece is still
            // offered for another drop.
            Assert.Equal(BuildingType.Wohnhuette, game.Dwelling.Building);
            Assert.Equal("KehlhofHUD", FarmGame.Piece<HUDObjectDragHandler>(BuildingPlacementManager.Instance).name);

            var site = game.FarField.Id;
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(BuildingPlacementManager.Instance), game.Field(site));
            game.Confirm();
            Assert.Equal(BuildingType.Kehlhof, game.Me.Farm.FarmFields[site].Building);
            Assert.True(game.Draws(site, "Kehlhof"));

            Assert.Contains("KehlhofAction", FarmGame.Shown(AdditionalActionsManager.Instance));
            FarmGame.Click(FarmGame.Piece<Button>(AdditionalActionsManager.Instance));
            Host.Wait(2);
            // The chooser's buttons are siblings, so the first active one's parent yields all of
            // them, and the reed button is picked among them.
            FarmGame.Click(FarmGame.Piece<RessourceButton>(RessourceChoiceManager.Instance).transform.parent.GetComponentsInChildren<RessourceButton>()
                .Single(b => b.RessourceType == RessourceType.Reed));
            Host.Wait(3);
            // Expects 6: the five from Give, no reed spent, plus the one reed chosen.
            Assert.Equal(5 - 0 + 1, game.Me.Farm.RessourcePool.Ressources[RessourceType.Reed]);
        }

        /// <summary>
        /// The Bauschreinerei's effect is an action button: with it the trough placed earlier this
        /// round is dragged to another field.
        /// </summary>
        [Fact]
        public void BuildingGivesItsActionAndTheTroughIsMoved()
        {
            var game = FarmGame.Start(Give);
            game.TakeField(ActionFieldType.FutterTrog);
            var from = game.FarField.Id;
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(FuttertrogPlacementManager.Instance), game.Field(from));
            game.Confirm();
            // The building is chosen on a later turn, after the computer has played.
            game.EndActionAndWaitForTurn();

            game.ChooseBuilding(BuildingType.Bauschreinerei);
            // FarField skips fields with a trough or a building, so site is never the trough's
            // field.
            var site = game.FarField.Id;
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(BuildingPlacementManager.Instance), game.Field(site));
            game.Confirm();
            Assert.True(game.Draws(site, "Bauschreinerei"));

            Assert.Contains("BauschreinereiAction", FarmGame.Shown(AdditionalActionsManager.Instance));
            FarmGame.Click(FarmGame.Piece<Button>(AdditionalActionsManager.Instance));
            Host.Wait(2);
            // Read after the Bauschreinerei is built, so to differs from both the trough field and
            // the building site.
            var to = game.FarField.Id;
            // The trough is the only draggable piece under its field.
            FarmGame.Drag(game.Field(from).GetComponentsInChildren<HUDObjectDragHandler>().Single(), game.Field(to));
            Host.Wait(3);

            Assert.False(game.Me.Farm.FarmFields[from].FutterTrog);
            Assert.True(game.Me.Farm.FarmFields[to].FutterTrog);
            Assert.True(game.Draws(to, "FutterTrog") && !game.Draws(from, "FutterTrog"));
        }

        [Fact]
        public void DwellingIsUpgradedByDraggingTheNewHouseOntoIt()
        {
            var game = FarmGame.Start(Give);
            var dwelling = game.Dwelling.Id;
            game.ChooseBuilding(BuildingType.Fachwerkhaus);

            var exceptions = new List<string>();
            // Collects the messages of exceptions logged during the drag, which would otherwise
            // not fail the test.
            Application.LogCallback record = (condition, trace, type) =>
            {
                if (type == LogType.Exception) exceptions.Add(condition);
            };
            Application.logMessageReceived += record;
            try
            {
                FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(WohnhuetteUpgradePlacementManager.Instance), game.Field(dwelling));
                Host.Wait(3);
            }
            finally
            {
                // Unsubscribing in finally detaches the handler even when the drag's assertion
                // throws.
                Application.logMessageReceived -= record;
            }

            // The preview was shown over the dwelling and went back to the pool when the drag ended.
            Assert.Empty(exceptions);
            Assert.Contains(TrashMan.Instance.transform.Cast<Transform>(), t => t.name == "FachwerkhausGhost(Clone)");
            Assert.Equal(BuildingType.Fachwerkhaus, game.Me.Farm.FarmFields[dwelling].Building);
            Assert.True(game.Draws(dwelling, "Fachwerkhaus"));
        }

        [Fact]
        public void FarmGrowsByAColumnOnTheChosenSide()
        {
            var game = FarmGame.Start();
            game.TakeField(ActionFieldType.EarnFarmFields);
            // Answers yes to the expansion prompt, and the farm-growth piece then appears.
            Assert.Equal("ok", Host.Execute("click YesButton"));
            Host.Wait(2);

            // Of the farm's edge drop handlers, the one on the right side is chosen.
            var edge = game.MyFarm.GetComponentsInChildren<NewRowDropHandler>().Single(h => h.Direction == BorderDirection.Right);
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(NewRowPlacementManager.Instance), edge);
            game.Confirm();

            Assert.Equal(15, game.Me.Farm.FarmFields.Count);
            // Each of the fifteen fields also shows its active image on screen, not only in the
            // model.
            Assert.Equal(15, game.MyFarm.GuidsToFarmFieldGOs.Values.Count(f => f.ActiveImage.enabled));
        }
    }
}
