/*
 * Builds one expansion building per test for player one, then checks the callback that reports its
 * effect and the state it leaves: score through BuildingScore, animals and capacities, workers,
 * costs and follow-up prompts. Every test starts with one worker per player, so Build uses up
 * player one's only worker. NextRound then closes the round for both players, so effects that only
 * show next round (breeding, an added worker, a discount) can be checked with player one to move
 * again.
 */
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using Xunit;

namespace ABV.Tests.Rules
{
    /// <summary>
    /// Each kind of building effect, built through GameLogicController and reported through its
    /// callback, grouped by kind: score, animals and room, workers and costs, choices.
    /// </summary>
    public class BuildingEffectTests : ExpansionGameTestBase
    {
        /// <summary>
        /// With one worker each, player one has none left after Build, and NextRound relies on
        /// that.
        /// </summary>
        public BuildingEffectTests() : base(workers: 1)
        {
        }

        /// <summary>
        /// Scores player one at the moment of the call, so resources or animals changed beforehand
        /// count; only the building part of the detail is read.
        /// </summary>
        private float BuildingScore()
        {
            GameLogicController.CalculatePlayerScore(game, mm, new KeyValuePair<System.Guid, Player>(p1, One));
            return One.ABVScoreDetail.BuildingScore;
        }

        /// <summary>
        /// Both players end the round's work and breeding; player one starts the next round.
        /// </summary>
        private void NextRound()
        {
            // Player one's single worker went into Build, so its action can end; player two places
            // its own worker on Forestry so that both players have worked before the turns end.
            GameLogicController.EndAction(game, p1, mm);
            GameLogicController.PlaceWorker(game, ActionFieldType.Forestry, p2, mm);
            GameLogicController.EndAction(game, p2, mm);
            // Ending both turns runs the round's breeding and starts the next round; the assert
            // guards the later steps, which all act as player one.
            GameLogicController.EndTurn(game, p1, mm);
            GameLogicController.EndTurn(game, p2, mm);
            Assert.Equal(p1, game.CurrentPlayer);
        }

        // Score

        [Fact]
        public void ScorePerRessourceCountsTheResourcesHeldAtScoring()
        {
            Build(BuildingType.Baustoffdepot, 0); // 1 point; 15 resources less 2 wood and 1 reed
            Assert.Equal(new object[] { p1, 0.5f }, Last("DisplayPlayerEarnScorePerRessource"));
            // 12 resources at 0.5 each is 6; adding the building's own 1 point gives 7.
            Assert.Equal(1 + 12 * 0.5f, BuildingScore());
        }

        [Fact]
        public void ScorePerNeighbourFieldWithBuildingIsEarnedWhenBuilt()
        {
            Build(BuildingType.Gemeinschaftshaus, 0); // 2 points, next to the dwelling
            Assert.Equal(new object[] { p1, 1 }, Last("DisplayPlayerEarnScorePerNeighbourFieldWithBuildingAction"));
            // Field 0 sits beside the dwelling on field 3, so one neighbouring building adds 1
            // point to the 2.
            Assert.Equal(3f, BuildingScore());
        }

        [Fact]
        public void ScoreByMinAnimalsCountsFullSetsOfTheFourKinds()
        {
            // Three sheep but only one of each other kind make a single full set; the spare sheep
            // add nothing, so 2 points plus 2 for the set gives 4.
            foreach (var kind in new[] { AnimalType.Sheep, AnimalType.Pig, AnimalType.Cow, AnimalType.Horse })
            {
                Farm.RessourcePool.Animals[kind] = kind == AnimalType.Sheep ? 3 : 1;
            }
            Build(BuildingType.Biohof, 0); // 2 points, 2 per set
            Assert.Equal(new object[] { p1, 2 }, Last("DisplayPlayerEarnScoreByMinAnimalsAction"));
            Assert.Equal(4f, BuildingScore());
        }

        [Fact]
        public void LostScorePerBuildingInRowCountsTheOtherBuildingsOfItsRow()
        {
            Build(BuildingType.Hundezwinger, 9); // 4 points, bottom row with the dwelling
            // The callback carries the number of other buildings in the row, the points lost and
            // their fields; the one building there takes 1 of the 4 points.
            Assert.Equal(new object[] { p1, 1, 1, new List<int> { Dwelling } }, Last("DisplayPlayerLostScorePerBuildingInRowAction"));
            Assert.Equal(3f, BuildingScore());
        }

        // Animals and room

        [Fact]
        public void MinAnimalToReproduceLetsASingleAnimalBreed()
        {
            Build(BuildingType.Besamungsstation, 0);
            Assert.Equal(new object[] { p1, 1 }, Last("DisplaySetMinAnimalToReproduce"));
            Farm.RessourcePool.Animals[AnimalType.Sheep] = 1;
            // Occupying every border of field 9 encloses it, and the recalculation gives it room,
            // so the single sheep can be placed there.
            foreach (var border in Farm.FarmFields[9].FarmFieldBorders.Values)
            {
                Farm.FarmFieldBorders[border].Occupied = true;
            }
            FarmController.RecalculateAnimalCapacity(Farm, game, false);
            GameLogicController.PlaceAnimal(game, p1, AnimalType.Sheep, 9, 1, mm);

            NextRound();

            // DisplayBreeding carries the newborn counts first and the player second, so player
            // one's call is picked by its second argument; with the minimum lowered to 1, one
            // sheep produces one young.
            var breeding = mm.ArgsOf("DisplayBreeding").First(a => (System.Guid)a[1] == p1);
            Assert.Equal(1, ((Dictionary<AnimalType, int>)breeding[0])[AnimalType.Sheep]);
        }

        [Fact]
        public void AnimalCapacityGoesToTheFreeNeighbourFields()
        {
            Build(BuildingType.Hutweidenhuette, 9);
            // Field 9 is the bottom of the last column, so its neighbours are 6 to its left and 10
            // above; 11 is not adjacent and gets no Any capacity.
            var changed = (Dictionary<int, Dictionary<AnimalType, int>>)Last("DisplayAddAnimalCapacitiesToFreeNeighboursAction")[1];
            Assert.Equal(new[] { 6, 10 }, changed.Keys.OrderBy(k => k));
            Assert.Equal(1, Farm.FarmFields[10].AnimalCapacities[AnimalType.Any]);
            Assert.False(Farm.FarmFields[11].AnimalCapacities.ContainsKey(AnimalType.Any));
        }

        // Workers and costs

        [Fact]
        public void AddActionTimeGivesAWorkerFromTheNextRound()
        {
            Build(BuildingType.Knechthuette, 0);
            Assert.IsType<AddWorkerAction>(Last("DisplayAddActionTimeActionToPlayer")[1]);
            NextRound();
            // One starting worker plus the added one gives two actions in the round after
            // building.
            Assert.Equal(2, One.ActionsLeft);
        }

        [Fact]
        public void DiscountMakesTheTroughsFree()
        {
            Build(BuildingType.Holzhandlung, 0);
            NextRound();
            // With no wood held, any charge for the troughs would show up as another
            // DisplayPayRessource call.
            Farm.RessourcePool.Ressources[RessourceType.Wood] = 0;
            var payments = mm.Count("DisplayPayRessource");

            GameLogicController.PlaceWorker(game, ActionFieldType.FutterTrog, p1, mm);
            // Three troughs are offered while no wood is held, so the discount covers all of them.
            Assert.Equal(3, Last("InteractionPlaceFutterTrog")[0]);
            GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { 1, 2, 4 }, mm);

            Assert.True(Farm.FarmFields[4].FutterTrog);
            Assert.Equal(payments, mm.Count("DisplayPayRessource"));
        }

        // Choices

        [Fact]
        public void EarnChosenAnimalAsksForTheKind()
        {
            Build(BuildingType.Zuchtstation, 0);
            // The four animal kinds are offered; Any is not one of them and is refused.
            Assert.Equal(4, ((List<AnimalType>)Last("InteractionPlayerChoseAnimal")[0]).Count);
            Refused(() => GameLogicController.CompleteActionChooseAnimal(game, p1, AnimalType.Any, mm));
            GameLogicController.CompleteActionChooseAnimal(game, p1, AnimalType.Horse, mm);
            Assert.Equal(new object[] { AnimalType.Horse, p1, 1 }, Last("DisplayPlayerEarnAnimal"));
            Assert.Equal(1, Farm.RessourcePool.Animals[AnimalType.Horse]);
        }

        [Fact]
        public void TradeAnimalPaysAnOwnedKindThenEarnsTwoOfTheChosen()
        {
            Farm.RessourcePool.Animals[AnimalType.Sheep] = 1;
            Build(BuildingType.Viehmarkt, 0);
            // Only kinds the player owns are offered as payment, so the Pig answer is refused.
            Assert.Equal(new List<AnimalType> { AnimalType.Sheep }, Last("InteractionPlayerPayChosenAnimal")[0]);
            Refused(() => GameLogicController.CompleteActionChooseAnimal(game, p1, AnimalType.Pig, mm));

            GameLogicController.CompleteActionChooseAnimal(game, p1, AnimalType.Sheep, mm);
            // The payment is booked against the Fortress field the building was bought through;
            // the prompt then asks which kind to earn.
            Assert.Equal(ActionFieldType.Fortress, Last("DisplayPayAnimal")[2]);
            Assert.Equal(ReplyType.Animal, Prompt);
            GameLogicController.CompleteActionChooseAnimal(game, p1, AnimalType.Cow, mm);

            Assert.Equal(0, Farm.RessourcePool.Animals[AnimalType.Sheep]);
            Assert.Equal(2, Farm.RessourcePool.Animals[AnimalType.Cow]);
            // The one sheep is gone, two cows have arrived and nothing is left to answer.
            Assert.Null(game.PlayerRoundDescriptions[p1].ActionToComplete);
        }
    }
}
