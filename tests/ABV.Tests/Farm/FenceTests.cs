using System.Linq;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using UnityEngine.StandIn;
using Xunit;

namespace ABV.Tests.Farm
{
    public class FenceTests
    {
        /// <summary>
        /// The fence field, answered "no" to the expansion: fences are dragged or tapped onto
        /// borders, previewed with their cost, and stand on the farm once confirmed.
        /// </summary>
        static (FarmGame game, int first, int second) StartFences(int wood = 2)
        {
            var game = FarmGame.Start(me => me.Farm.RessourcePool.Ressources[RessourceType.Wood] = wood);
            game.TakeField(ActionFieldType.EarnFarmFields);
            Assert.Equal("ok", Host.Execute("click NoButton"));
            Host.Wait(2);
            var open = game.Me.Farm.FarmFieldBorders.Values.Where(b => !b.Occupied && !game.FenceShown(b.Id)).Select(b => b.Id).ToList();
            return (game, open[0], open[1]);
        }

        static void PlaceTwo(FarmGame game, int first, int second)
        {
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(BorderPlacementManager.Instance), game.Border(first));
            FarmGame.Click(game.Border(second));
        }

        [Fact]
        public void FencesAreDraggedOrTappedPreviewedAndPaidOnConfirm()
        {
            var (game, first, second) = StartFences();

            PlaceTwo(game, first, second);
            Assert.True(game.FenceShown(first) && game.FenceShown(second));
            // One own fence is free, the second costs a wood: the side panel shows both.
            var shown = Host.Execute("show");
            Assert.Contains("Wood \"2 - 1\"", shown);
            Assert.Contains("Border \"1 - 2\"", shown);

            game.Confirm();
            Assert.True(game.Me.Farm.FarmFieldBorders[first].Occupied && game.Me.Farm.FarmFieldBorders[second].Occupied);
            Assert.Equal(1, game.Me.Farm.RessourcePool.Ressources[RessourceType.Wood]);
            Assert.True(game.FenceShown(first) && game.FenceShown(second));
        }

        /// <summary>
        /// Without wood the own fence is the only one: dropped on a border it is placed at once,
        /// and it stays shown when a worker is dropped on that border on the next turn.
        /// </summary>
        [Fact]
        public void ASingleFenceIsPlacedOnItsDropAndStaysShown()
        {
            var (game, first, _) = StartFences(0);
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(BorderPlacementManager.Instance), game.Border(first));
            FarmGame.Until(() => game.Me.Farm.FarmFieldBorders[first].Occupied && game.FenceShown(first));
            game.EndActionAndWaitForTurn();

            Assert.Equal("ok", Host.Execute("key A"));
            Host.Wait(1);
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(WorkerPlacementManager.Instance), game.Border(first));
            Host.Wait(1);
            Assert.True(game.FenceShown(first));
        }

        /// <summary>The farm, the fence panel and the side panel as drawn.</summary>
        static string Screen(FarmGame game)
        {
            return FarmGame.Shown(game.MyFarm) + FarmGame.Shown(BorderPlacementManager.Instance) + FarmGame.Shown(MainGameScreenManager.Instance.LeftPlayerInfos);
        }

        [Fact]
        public void UndoTakesBackEveryFenceOfThePrompt()
        {
            var (game, first, second) = StartFences();
            var before = Screen(game);
            PlaceTwo(game, first, second);

            game.Undo();
            Assert.Equal(before, Screen(game));
            Assert.False(game.FenceShown(first) || game.FenceShown(second));
            PlaceTwo(game, first, second);
            game.Confirm();
            Assert.Equal(1, game.Me.Farm.RessourcePool.Ressources[RessourceType.Wood]);
        }
    }
}
