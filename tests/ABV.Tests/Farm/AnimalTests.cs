/*
 * Builds a fenced two-field pasture and a separately fenced single field directly in the farm
 * model, then drags sheep through the game's screen. It checks where the sheep land after each
 * drag, the placed count and the count shown in the side panel.
 */
using System.Linq;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using UnityEngine.StandIn;
using Xunit;

namespace ABV.Tests.Farm
{
    public class AnimalTests
    {
        /// <summary>
        /// Sheep from the tray spread over a fenced pasture of two fields within its room (also
        /// when dragged again while a missed drop still flies back); one is moved onto the
        /// dwelling, then released from the farm; the side panel counts placed/room. A stack
        /// dragged onto a pasture with less room keeps the rest on its field.
        /// </summary>
        [Fact]
        public void TraySheepSpreadOverThePastureAreMovedAndReleased()
        {
            var game = FarmGame.Start();
            var first = game.FarField;
            // The second pasture field is the first field's upper neighbour, or its lower one when
            // there is none above.
            var second = first.TopNeighbour(game.Me.Farm) ?? first.BottomNeighbour(game.Me.Farm);
            int a = first.Id, b = second.Id;
            var alone = game.Me.Farm.FarmFields.Values.First(f => f != first && f != second && f.Building == BuildingType.EmptyFarm && !f.FutterTrog);
            // A border listed by both fields is the one between them and is counted twice, so
            // keeping only single occurrences gives the pasture's outer ring; every border of the
            // lone field is added to that ring.
            var fences = first.FarmFieldBorders.Values.Concat(second.FarmFieldBorders.Values).GroupBy(id => id)
                .Where(g => g.Count() == 1).Select(g => g.Key).Union(alone.FarmFieldBorders.Values).ToList();
            foreach (var id in fences)
            {
                game.Me.Farm.FarmFieldBorders[id].Occupied = true;
            }
            game.Me.Farm.RessourcePool.Animals[AnimalType.Sheep] = 2;
            // Room is recalculated after the fences are set in the model, before the screen is
            // told about them.
            FarmController.RecalculateAnimalCapacity(game.Me.Farm, game.Game, true);
            MainGameScreenManager.Instance.AddBordersToField(game.Me.Id, fences);

            game.TakeField(ActionFieldType.ClayPit);
            var tray = AnimalZoneManager.Instance.GetComponentsInChildren<AnimalHUDDragHandler>().Single(h => h.AnimalType == AnimalType.Sheep);
            // The tray is dragged only once it shows three sheep.
            FarmGame.Until(() => FarmGame.Shown(tray).Contains("Amount \"3\""));
            Host.Wait(2);
            // Dropping the tray onto itself is a missed drop, and the piece flies back; the next
            // drag starts 0.3 s later, while it may still be flying.
            FarmGame.Drag(tray, tray);
            Host.Wait(0.3f);
            FarmGame.Drag(tray, game.Field(a));
            FarmGame.Until(() => game.Sheep(b) == 1);
            // Of the three sheep, two land on the dropped-on field and the third spreads to its
            // partner.
            Assert.Equal(2, game.Sheep(a));
            FarmGame.Until(() => FarmGame.Shown(MainGameScreenManager.Instance.LeftPlayerInfos).Contains("Sheep \"3/4\""));

            FarmGame.Drag(FarmGame.Piece<AnimalAmount>(game.Field(b)), game.Field(game.Dwelling.Id));
            FarmGame.Until(() => game.Sheep(game.Dwelling.Id) == 1);
            Assert.Equal(0, game.Sheep(b));
            FarmGame.Until(() => !MainGameScreenManager.Instance.DraggingAnimal);

            // Dropping the dwelling's sheep on the side panel releases it: placed falls from 3 to
            // 2 and one sheep is left unplaced.
            FarmGame.Drag(FarmGame.Piece<AnimalAmount>(game.Field(game.Dwelling.Id)), MainGameScreenManager.Instance.LeftPlayerInfos);
            FarmGame.Until(() => game.Me.Farm.PlacedAnimals[AnimalType.Sheep] == 2);
            Assert.Equal(1, PlayerController.GetUnplacedAnimals(game.Me)[AnimalType.Sheep]);

            FarmGame.Until(() => !MainGameScreenManager.Instance.DraggingAnimal);
            FarmGame.Drag(tray, game.Field(alone.Id));
            FarmGame.Until(() => game.Sheep(alone.Id) == 1 && !MainGameScreenManager.Instance.DraggingAnimal);
            // Moving the two-sheep stack onto the lone field moves only one sheep, and the other
            // stays on field a.
            FarmGame.Drag(FarmGame.Piece<AnimalAmount>(game.Field(a)), game.Field(alone.Id));
            FarmGame.Until(() => game.Sheep(alone.Id) == 2 && game.Sheep(a) == 1);
            Assert.Equal(3, game.Me.Farm.PlacedAnimals[AnimalType.Sheep]);
            Assert.Equal(InteractionType.Worker, MainGameScreenManager.Instance.InteractionType);
        }
    }
}
