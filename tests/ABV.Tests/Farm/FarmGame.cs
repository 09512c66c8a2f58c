using System;
using System.Linq;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace ABV.Tests.Farm
{
    /// <summary>
    /// A local game against the computer started from the start's scene, at the human's first turn,
    /// with the typed pointer commands to play it.
    /// </summary>
    internal sealed class FarmGame
    {
        public Game Game => GameHolder.Instance.GetCurrentGameData().Data;

        public Player Me => Game.Players[Game.PlayerOneID];

        public PlayerAreaManager MyFarm => MainGameScreenManager.Instance.GuidToPlayAreas[Me.Id];

        /// <summary>
        /// Starts the game as a user does, with the bought expansion's buildings when asked; setup
        /// may give the human resources before the first move.
        /// </summary>
        public static FarmGame Start(Action<Player> setup = null, bool expansion = false)
        {
            if (!expansion)
            {
                Client.LocalGameTests.StartLocalGame();
            }
            else
            {
                using (Billing.BillingService.MarkOwnedForTest(Example.StoreScene.Expansion1))
                {
                    // With the bought expansion ticked on the new-game page.
                    Client.LocalGameTests.StartLocalGame(() => Assert.Equal("ok", Host.Execute("click Expansion1Button")));
                }
            }
            var game = new FarmGame();
            Until(() => GameHolder.Instance.GetCurrentGameData() != null && game.Game.CurrentPlayer == game.Me.Id
                        && MainGameScreenManager.Instance.InteractionType == InteractionType.Worker);
            setup?.Invoke(game.Me);
            return game;
        }

        /// <summary>Runs frames until the condition holds (at most a minute of game time).</summary>
        public static void Until(Func<bool> condition)
        {
            for (var i = 0; i < 600 && !condition(); i++)
            {
                Host.Wait(0.1f);
            }
            Assert.True(condition());
        }

        public static void Drag(Component from, Component to)
        {
            Assert.Equal("ok", Host.Execute("drag #" + from.gameObject.GetInstanceID() + " #" + to.gameObject.GetInstanceID()));
        }

        public static void Click(Component target)
        {
            Assert.Equal("ok", Host.Execute("click #" + target.gameObject.GetInstanceID()));
        }

        /// <summary>The first active piece of that kind under a panel (what the player can drag).</summary>
        public static T Piece<T>(Component panel) where T : Component
        {
            return panel.GetComponentsInChildren<T>().First(p => p.gameObject.activeInHierarchy);
        }

        /// <summary>Drags a worker onto the village field and confirms; waits for the prompt or the end of the action.</summary>
        public void TakeField(ActionFieldType field)
        {
            Drag(Piece<HUDObjectDragHandler>(WorkerPlacementManager.Instance), DorfManager.Instance.DropHandlers[(int)field]);
            Confirm();
        }

        /// <summary>Drags a worker onto a special-building slot and picks the building in the chooser.</summary>
        public void ChooseBuilding(BuildingType building)
        {
            Drag(Piece<HUDObjectDragHandler>(WorkerPlacementManager.Instance), DorfManager.Instance.DropHandlers[(int)ActionFieldType.Fortress]);
            Click(Piece<SpecialBuildingChoiceButton>(SpecialBuildingChooserManager.Instance).transform.parent.GetComponentsInChildren<SpecialBuildingChoiceButton>()
                .Single(b => b.name.StartsWith(building + "BigHUD")));
            Host.Wait(3);
        }

        /// <summary>Ends the action and waits until the computer has played and it is the human's turn again.</summary>
        public void EndActionAndWaitForTurn()
        {
            Click(MainGameScreenManager.Instance.EndTurnButton);
            Until(() => Game.CurrentPlayer == Me.Id && MainGameScreenManager.Instance.InteractionType == InteractionType.Worker);
        }

        /// <summary>A free field of the farm away from the dwelling (not beside it).</summary>
        public FarmField FarField => Me.Farm.FarmFields.Values.First(f => f.Building == BuildingType.EmptyFarm && !f.FutterTrog
            && new[] { f.TopNeighbour(Me.Farm), f.BottomNeighbour(Me.Farm), f.LeftNeighbour(Me.Farm), f.RightNeighbour(Me.Farm) }
                .All(n => n == null || n.Building != BuildingType.Wohnhuette));

        /// <summary>Whether the field draws a building or trough of that prefab.</summary>
        public bool Draws(int field, string prefab) => Field(field).Buildings.Any(b => b.name.StartsWith(prefab) && b.activeInHierarchy);

        /// <summary>Clicks the confirm button and lets the displays run.</summary>
        public void Confirm()
        {
            Click(Button("Confirm"));
            Host.Wait(3);
        }

        public void Undo()
        {
            Click(Button("Undo"));
            Host.Wait(1);
        }

        public static ActionButton Button(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<ActionButton>().Single(b => b.name == name && b.gameObject.activeInHierarchy);
        }

        public FarmFieldGO Field(int id) => MyFarm.GuidsToFarmFieldGOs[id];

        public BorderGO Border(int id) => MyFarm.GuidsToBordersGOs[id];

        /// <summary>The dwelling's field and a field two columns away from it.</summary>
        public FarmField Dwelling => Me.Farm.FarmFields[Me.Farm.Buildings[BuildingType.Wohnhuette][0]];

        /// <summary>The part of `show` that draws the object and what lies under it (without the ids).</summary>
        public static string Shown(Component root)
        {
            var lines = Host.Execute("show").Split('\n');
            var start = Array.FindIndex(lines, l => l.TrimStart().StartsWith("#" + root.gameObject.GetInstanceID() + " "));
            Assert.True(start >= 0);
            var indent = lines[start].Length - lines[start].TrimStart().Length;
            return string.Join("\n", lines.Skip(start).TakeWhile((l, i) => i == 0 || l.Length - l.TrimStart().Length > indent)
                .Select(l => System.Text.RegularExpressions.Regex.Replace(l, "#\\d+ ", "")));
        }

        /// <summary>Sheep standing on the field (the game's data is read afresh: the screen may replace it).</summary>
        public int Sheep(int field)
        {
            Me.Farm.FarmFields[field].CurrentAnimalsPresent.TryGetValue(AnimalType.Sheep, out var n);
            return n;
        }

        /// <summary>Whether a fence shows on the border.</summary>
        public bool FenceShown(int borderId) => Border(borderId).BorderImage.gameObject.activeInHierarchy;
    }
}
