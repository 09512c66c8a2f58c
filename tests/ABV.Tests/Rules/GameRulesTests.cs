/*
 * Tests the round rules of a two-player game by calling GameLogicController's static methods
 * directly, then checking both the game state and the callbacks that a RecordingMessageManager
 * recorded. xUnit builds a new class instance for each test, so the recorder and the two player
 * ids held in fields start fresh every time. NewGame returns a game already started, with p1 about
 * to place. Fence, Unplaced and Turn cut down repeated setup. Each test follows the order the
 * controller expects: place a worker, optionally place animals, end the action, and once breeding
 * starts, end the turn for both players.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._GarvoVoLibs.Net;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Xunit;

namespace ABV.Tests.Rules
{
    /// <summary>
    /// The round rules through GameLogicController: rounds, village pools, animals, breeding,
    /// scoring, surrender and setting a game back.
    /// </summary>
    public class GameRulesTests
    {
        /// <summary>
        /// Passed to every controller call, including StartGame, so the assertions also see the
        /// messages sent while the game opened; tests look them up by method name.
        /// </summary>
        private readonly RecordingMessageManager mm = new RecordingMessageManager();
        /// <summary>
        /// p1 fills the first seat, and the tests show that p1 is the first player to place after
        /// StartGame.
        /// </summary>
        private readonly Guid p1 = Guid.NewGuid();
        private readonly Guid p2 = Guid.NewGuid();

        /// <summary>
        /// Tests pass workers: 1 or rounds: 2 so that breeding or the game end is reached after a
        /// few calls; with the defaults, each player starts with 3 actions.
        /// </summary>
        private Game NewGame(int rounds = 8, int workers = 3)
        {
            var seats = new List<PlayerIdNamePic>
            {
                new PlayerIdNamePic { Id = p1, Name = "One" },
                new PlayerIdNamePic { Id = p2, Name = "Two" }
            };
            // Only the round and worker counts vary between tests; the other numeric arguments
            // stay the same in every game built here.
            var game = GameLogicController.CreateNewGame(GameType.Local, seats, Guid.NewGuid(), 30, 4, 4, 10, rounds, workers, new List<string>());
            // StartGame already runs the first fill phase and opens the work phase, so a test sees
            // DisplayFillPhase and filled village pools before it calls anything.
            new GameLogicController().StartGame(game, mm);
            return game;
        }

        /// <summary>
        /// Fences a field of the player's farm all round, making it a pasture of its own.
        /// </summary>
        private static FarmField Fence(Game game, Guid player, int fieldId)
        {
            // Each value in the field's border collection is used as a key into the farm-wide
            // border table, and that table's entry is the one marked as occupied.
            var farm = game.Players[player].Farm;
            foreach (var border in farm.FarmFields[fieldId].FarmFieldBorders.Values)
            {
                farm.FarmFieldBorders[border].Occupied = true;
            }
            // Recalculation is needed after fencing, because the capacity checks in the tests read
            // the recalculated figures; a fenced field with no trough gives 2 of AnimalType.Any.
            FarmController.RecalculateAnimalCapacity(farm, game, false);
            return farm.FarmFields[fieldId];
        }

        private static int Unplaced(Game game, Guid player, AnimalType kind)
        {
            // A kind missing from the unplaced dictionary counts as 0, so a test can check for a
            // kind that has none without a lookup throwing.
            return game.Players[player].GetUnplacedAnimals().TryGetValue(kind, out var n) ? n : 0;
        }

        /// <summary>
        /// Both players place their worker and end the action.
        /// </summary>
        private void Turn(Game game, Guid player, ActionFieldType field)
        {
            // EndAction hands play to the other player; with one worker each, two calls to Turn
            // use up the work phase of a round.
            GameLogicController.PlaceWorker(game, field, player, mm);
            GameLogicController.EndAction(game, player, mm);
        }

        [Fact]
        public void WholeGamePlayedToItsEndReportsScoresAndWinner()
        {
            // One worker and two rounds means each round is exactly two placements, and the second
            // round's EndTurn calls finish the game.
            var game = NewGame(rounds: 2, workers: 1);
            var pasture = Fence(game, p1, 0);

            GameLogicController.PlaceWorker(game, ActionFieldType.ClayPit, p1, mm);
            GameLogicController.PlaceAnimal(game, p1, AnimalType.Sheep, pasture.Id, 1, mm);
            GameLogicController.EndAction(game, p1, mm);
            Turn(game, p2, ActionFieldType.Farm);
            // Once both single workers are used, the game moves straight to breeding; p2, who took
            // the Farm field, is now start player and opens round 1.
            Assert.Equal(GamePhase.BreedingPhase, game.GamePhase);
            Assert.Equal(p2, game.StartPlayer);
            // The round advances only after both players have ended their turn.
            GameLogicController.EndTurn(game, p1, mm);
            GameLogicController.EndTurn(game, p2, mm);

            Assert.Equal(1, game.CurrentRound);
            Assert.Equal(p2, game.CurrentPlayer);
            Turn(game, p2, ActionFieldType.Forestry);
            Turn(game, p1, ActionFieldType.Quarry);
            GameLogicController.EndTurn(game, p2, mm);
            // The game is still open after p2's EndTurn; it ends only when the last player, p1,
            // ends the turn.
            Assert.False(game.MetaGameInfos.GameEnded);
            GameLogicController.EndTurn(game, p1, mm);

            Assert.True(game.MetaGameInfos.GameEnded);
            var end = Assert.Single(mm.ArgsOf(nameof(IABVMessageManager.DisplayEndGame)));
            // One sheep against none, and a malus of 3 for each kind held fewer than 3 times.
            Assert.Equal(-11f, (float)end[2]);
            Assert.Equal(-12f, (float)end[3]);
            Assert.Equal(p1, (Guid)end[4]);
            Assert.True((bool)end[5]);
            Assert.Equal(1f, ((ABVScoreDetail)end[0]).AnimalCountScores[AnimalType.Sheep]);
            Assert.Equal(-3f, ((ABVScoreDetail)end[0]).AnimalBonusScores[AnimalType.Sheep]);
            Assert.Equal(p1, game.MetaGameInfos.WinnerId);
        }

        [Fact]
        public void FillPhaseRefillsEveryVillageFieldAndUntakenPoolsGrow()
        {
            var game = NewGame();

            Assert.Equal(0, game.CurrentRound);
            // The fill phase reports index 1 while CurrentRound is 0, so the displayed round
            // number counts from one.
            Assert.Equal(new object[] { 1 }, mm.ArgsOf(nameof(IABVMessageManager.DisplayFillPhase)).Single());
            Assert.Contains(mm.ArgsOf(nameof(IABVMessageManager.DisplayActionFieldEarnRessource)),
                a => (RessourceType)a[0] == RessourceType.Stone && (int)a[1] == 2 && (ActionFieldType)a[2] == ActionFieldType.Quarry);
            Assert.Contains(mm.ArgsOf(nameof(IABVMessageManager.DisplayActionFieldEarnAnimal)),
                a => (AnimalType)a[0] == AnimalType.Horse && (ActionFieldType)a[2] == ActionFieldType.Fishing);
            Assert.Equal(new object[] { 1, ActionFieldType.EarnFarmFields }, mm.ArgsOf(nameof(IABVMessageManager.DisplayActionFieldEarnBorder)).Single());
            Assert.Equal(new object[] { p1, true }, mm.ArgsOf(nameof(IABVMessageManager.DisplayWorkPhase)).Single());
            // p2 has not acted yet, so p2 still has all 3 actions.
            Assert.Equal(3, game.Players[p2].ActionsLeft);

            // A second fill adds to pools nobody took. For example, Forestry gets 3 wood per fill
            // (the amount p1 collects in the set-back test), so 3 + 3 = 6.
            GameLogicController.FillPhase(game, mm);

            Assert.Equal(6, game.ActionFields[ActionFieldType.Forestry].RessourcePool.Ressources[RessourceType.Wood]);
            Assert.Equal(2, game.ActionFields[ActionFieldType.ClayPit].RessourcePool.Ressources[RessourceType.Reed]);
            Assert.Equal(2, game.ActionFields[ActionFieldType.Swamp].RessourcePool.Animals[AnimalType.Cow]);
        }

        [Fact]
        public void WorkerTakesTheFieldsPool()
        {
            var game = NewGame();

            // Fishing's pool holds a horse and a sheep. Taking it moves both into p1's farm pool
            // as unplaced animals and empties the field.
            GameLogicController.PlaceWorker(game, ActionFieldType.Fishing, p1, mm);

            var player = game.Players[p1];
            Assert.Equal(1, player.Farm.RessourcePool.Animals[AnimalType.Horse]);
            Assert.Equal(1, player.Farm.RessourcePool.Animals[AnimalType.Sheep]);
            Assert.Equal(1, Unplaced(game, p1, AnimalType.Sheep));
            Assert.Empty(game.ActionFields[ActionFieldType.Fishing].RessourcePool.GetNonZeroAnimals());
            Assert.Equal(p1, game.ActionFields[ActionFieldType.Fishing].OccupiedBy);
            Assert.Equal(2, player.ActionsLeft);
            var transfer = mm.ArgsOf(nameof(IABVMessageManager.DisplayTransferRessourcePool)).Single();
            Assert.Equal(1, ((RessourcePool)transfer[0]).Animals[AnimalType.Horse]);
            // The earn message carries one entry per kind received, here the horse and the sheep.
            Assert.Equal(2, ((Dictionary<AnimalType, int>)mm.ArgsOf(nameof(IABVMessageManager.DisplayPlayerEarnAnimals)).Single()[0]).Count);
            Assert.Equal(new object[] { p1 }, mm.ArgsOf(nameof(IABVMessageManager.DisplayActionDone)).Single());

            // This placement is refused because p1 has not ended the previous action, so no wood
            // arrives and Forestry stays free.
            GameLogicController.PlaceWorker(game, ActionFieldType.Forestry, p1, mm);
            GameLogicController.EndAction(game, p1, mm);
            // Fishing is still occupied by p1, so p2's placement is refused and p2 keeps all 3
            // actions.
            GameLogicController.PlaceWorker(game, ActionFieldType.Fishing, p2, mm);

            Assert.Equal(0, player.Farm.RessourcePool.Ressources[RessourceType.Wood]);
            Assert.Equal(Guid.Empty, game.ActionFields[ActionFieldType.Forestry].OccupiedBy);
            Assert.Equal(3, game.Players[p2].ActionsLeft);
            // Only the accepted placement is stored in the first turn step; refused moves leave no
            // record.
            Assert.Equal(1, game.TurnSteps[0].Actions.Count(a => a is ddNet.Logic.ABV.Messages.Messages.RequestPlaceWorkerMessage));
        }

        [Fact]
        public void AnimalsArePlacedOnlyWithinTheRoomOfFieldAndPasture()
        {
            var game = NewGame();
            var farm = game.Players[p1].Farm;
            farm.RessourcePool.Animals[AnimalType.Sheep] = 5;
            farm.RessourcePool.Animals[AnimalType.Pig] = 1;
            var field = Fence(game, p1, 0);
            // A fenced field with no trough holds 2 animals of any kind; adding a trough and
            // recalculating doubles this to 4.
            Assert.Equal(2, field.AnimalCapacities[AnimalType.Any]);
            field.FutterTrog = true;
            FarmController.RecalculateAnimalCapacity(farm, game, false);
            Assert.Equal(4, field.AnimalCapacities[AnimalType.Any]);

            // Five sheep exceed the room of 4 and are refused, while four fit. After that, the
            // capacities narrow to sheep only, so the pig is refused here, and field 6 refuses it
            // as well.
            GameLogicController.PlaceAnimal(game, p1, AnimalType.Sheep, field.Id, 5, mm);
            GameLogicController.PlaceAnimal(game, p1, AnimalType.Sheep, field.Id, 4, mm);
            GameLogicController.PlaceAnimal(game, p1, AnimalType.Pig, field.Id, 1, mm);
            GameLogicController.PlaceAnimal(game, p1, AnimalType.Pig, 6, 1, mm);

            Assert.Equal(4, field.CurrentAnimalsPresent[AnimalType.Sheep]);
            Assert.False(field.CurrentAnimalsPresent.ContainsKey(AnimalType.Pig));
            Assert.Equal(4, farm.PlacedAnimals[AnimalType.Sheep]);
            Assert.Equal(new Dictionary<AnimalType, int> { { AnimalType.Sheep, 4 } }, field.AnimalCapacities);
            Assert.Equal(new object[] { p1, AnimalType.Sheep, field.Id, 4, false }, mm.ArgsOf(nameof(IABVMessageManager.DisplayAnimalPlaced)).Single());

            // Removing all four sheep returns them to the unplaced count (1 + 4 = 5) and restores
            // the field's room for 4 animals of any kind.
            GameLogicController.RemoveAnimal(game, p1, AnimalType.Sheep, field.Id, 4, mm);

            Assert.Equal(5, Unplaced(game, p1, AnimalType.Sheep));
            Assert.Equal(4, field.AnimalCapacities[AnimalType.Any]);
            Assert.Single(mm.ArgsOf(nameof(IABVMessageManager.DisplayAnimalRemoved)));
        }

        [Fact]
        public void AnimalsWithoutRoomAreLostAtRoundEnd()
        {
            var game = NewGame(workers: 1);
            // p1 takes the horse and sheep from Fishing with no pasture to hold them, so both are
            // lost when the round ends.
            Turn(game, p1, ActionFieldType.Fishing);
            Turn(game, p2, ActionFieldType.Forestry);

            var lost = mm.ArgsOf(nameof(IABVMessageManager.DisplayLostAnimals)).Single();
            Assert.Equal(new Dictionary<AnimalType, int> { { AnimalType.Sheep, 1 }, { AnimalType.Horse, 1 } }, lost[0]);
            Assert.Equal(p1, lost[1]);
            Assert.Equal(0, game.Players[p1].Farm.RessourcePool.Animals[AnimalType.Horse]);
            Assert.Equal(1, mm.Count(nameof(IABVMessageManager.DisplayReturnPhase)));
        }

        [Fact]
        public void PlacedAnimalsBreedAndUnplacedYoungAreLost()
        {
            // With two sheep placed in a field of room 2 and a cow left unplaced, breeding yields
            // one lamb and no calf.
            var game = NewGame(workers: 1);
            var farm = game.Players[p1].Farm;
            farm.RessourcePool.Animals[AnimalType.Sheep] = 2;
            farm.RessourcePool.Animals[AnimalType.Cow] = 1;
            var field = Fence(game, p1, 0);
            GameLogicController.PlaceAnimal(game, p1, AnimalType.Sheep, field.Id, 2, mm);
            GameLogicController.PlaceWorker(game, ActionFieldType.Forestry, p1, mm);
            GameLogicController.EndAction(game, p1, mm);
            Turn(game, p2, ActionFieldType.Quarry);

            var breeding = mm.ArgsOf(nameof(IABVMessageManager.DisplayBreeding)).ToList();
            Assert.Equal(new object[] { new Dictionary<AnimalType, int> { { AnimalType.Sheep, 1 } }, p1, true }, breeding[0]);
            Assert.Empty((Dictionary<AnimalType, int>)breeding[1][0]);
            // The lamb brings the sheep count to 3, while the unplaced cow is already gone at this
            // point.
            Assert.Equal(3, farm.RessourcePool.Animals[AnimalType.Sheep]);
            Assert.Equal(0, farm.RessourcePool.Animals[AnimalType.Cow]);

            GameLogicController.EndTurn(game, p1, mm);
            GameLogicController.EndTurn(game, p2, mm);

            // The lamb had no room in the full field, so it is lost when the turn ends and the
            // sheep count goes back to 2.
            Assert.Equal(2, farm.RessourcePool.Animals[AnimalType.Sheep]);
            Assert.Equal(1, game.CurrentRound);
        }

        [Fact]
        public void SurrenderEndsTheGameWithTheOtherPlayerWinning()
        {
            var game = NewGame();

            // After the surrender, the game has ended, so the following placement is refused and
            // Forestry stays free.
            GameLogicController.Surrender(game, p1, mm);
            GameLogicController.PlaceWorker(game, ActionFieldType.Forestry, p1, mm);

            Assert.True(game.MetaGameInfos.GameEnded);
            Assert.Equal(p2, game.MetaGameInfos.WinnerId);
            var end = mm.ArgsOf(nameof(IABVMessageManager.DisplayEndGame)).Single();
            // Indexes 4 to 6 of DisplayEndGame are the winner, the regular-win flag and the
            // surrender flag.
            Assert.Equal(new object[] { p2, true, true }, end.Skip(4).ToArray());
            Assert.Equal(Guid.Empty, game.ActionFields[ActionFieldType.Forestry].OccupiedBy);
        }

        [Fact]
        public void SavedGameIsSetBackOneStepAndItsMovesReplayWithoutBeingRecordedTwice()
        {
            var played = NewGame();
            Turn(played, p1, ActionFieldType.Forestry);
            // p2 places on Quarry but does not end the action, which leaves the step open for the
            // set-back.
            GameLogicController.PlaceWorker(played, ActionFieldType.Quarry, p2, mm);
            // A JSON round trip gives an independent copy, so the set-back runs on restored state
            // while played and mm stay untouched.
            var game = JsonHelper.Deserialize<Game>(JsonHelper.Serialize(played));

            // The set-back undoes p2's Quarry placement: the 2 stone go back to the field and p2
            // is current player again, while p1's finished Forestry turn is kept.
            Assert.True(GameLogicController.SetGameToPreviousState(game));

            Assert.Equal(2, game.ActionFields[ActionFieldType.Quarry].RessourcePool.Ressources[RessourceType.Stone]);
            Assert.Equal(0, game.Players[p2].Farm.RessourcePool.Ressources[RessourceType.Stone]);
            Assert.Equal(3, game.Players[p1].Farm.RessourcePool.Ressources[RessourceType.Wood]);
            Assert.Equal(p2, game.CurrentPlayer);
            Assert.Equal(2, game.TurnSteps.Count);
            Assert.Single(game.TurnSteps[1].Actions);

            GameLogicController.PlaceWorker(game, ActionFieldType.Quarry, p2, mm);
            GameLogicController.EndAction(game, p2, mm);

            Assert.Equal(2, game.Players[p2].Farm.RessourcePool.Ressources[RessourceType.Stone]);
            // After the replay, step 1 holds two actions (place and end), not three, so the
            // replayed placement is not recorded a second time, and a new step opens.
            Assert.Equal(2, game.TurnSteps[1].Actions.Count);
            Assert.Equal(3, game.TurnSteps.Count);
        }
    }
}
