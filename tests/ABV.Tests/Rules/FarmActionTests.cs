/*
 * Drives player one through each farm action in the order the game asks for it: place a worker,
 * answer the prompt the last Interaction callback announced, then check resources, supplies,
 * fields and Display callbacks. Between answers, Refused checks that wrong answers leave the
 * recorded moves, the callbacks and the open prompt untouched. Wrong answers include a field of
 * the wrong kind, a duplicate, a border from the other farm or a reply of the wrong type. Most
 * tests first put resources or buildings straight into the farm, and they start with three workers
 * each and player one to move.
 */
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using Assets._GarvoVoLibs.Net;
using Xunit;

namespace ABV.Tests.Rules
{
    /// <summary>
    /// The farm actions through GameLogicController: fences, expansions, troughs, stalls and their upgrade,
    /// special buildings, the dwelling, optional actions and moving a stall or trough, each with
    /// its refusals.
    /// </summary>
    public class FarmActionTests : ExpansionGameTestBase
    {
        [Fact]
        public void FencesUseTheOwnFencesFirstThenBoughtOnesAndFormAPasture()
        {
            // Player one gets exactly the wood for three bought fences, so all of it must be
            // spent.
            Give(wood: 3);
            GameLogicController.PlaceWorker(game, ActionFieldType.EarnFarmFields, p1, mm);
            Assert.Equal(new object[] { "Optional_EarnFarmFields", p1 }, Last("InteractionOptional"));
            GameLogicController.CompleteActionOptional(game, p1, false, mm); // fences, no expansion

            // One fence from the field is free, three more can be bought at 1 wood each.
            Assert.Equal(new object[] { 4, new Dictionary<RessourceType, int> { { RessourceType.Wood, 1 } }, p1, 1 },
                Last("InteractionPlaceBorder"));
            // Fencing all of field 0's borders encloses it as a pasture; the same borders feed the
            // refused answers below.
            var borders = Farm.FarmFields[0].FarmFieldBorders.Values.ToList();
            var foreign = game.Players[p2].Farm.FarmFieldBorders.Keys.First();
            // Dropping the first border and adding one from player two's farm keeps the count but
            // includes a border from the other farm, which is refused.
            Refused(() => GameLogicController.CompleteActionPlaceObjects(game, p1, borders.Concat(new[] { foreign }).Skip(1).ToList(), mm));
            // The same border twice is refused, even though the count is within the limit.
            Refused(() => GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { borders[0], borders[0] }, mm));
            // A direction answer does not fit a border prompt.
            Refused(() => GameLogicController.CompleteActionChooseDirection(game, p1, BorderDirection.Left, mm));

            GameLogicController.CompleteActionPlaceObjects(game, p1, borders, mm);

            // One own fence plus three bought at 1 wood each: wood and own fences both reach 0,
            // and the payment reports 3 wood.
            Assert.Equal(0, Held(RessourceType.Wood));
            Assert.Equal(0, Farm.RessourcePool.Borders);
            Assert.Equal(3, ((Dictionary<RessourceType, int>)Last("DisplayPayRessource")[0])[RessourceType.Wood]);
            Assert.Equal(borders, Last("DisplayPlaceBorders")[1]);
            Assert.NotEqual(-1, Farm.FarmFields[0].PastureId);
            Assert.Null(game.PlayerRoundDescriptions[p1].ActionToComplete);
            Assert.Equal(p1, Last("DisplayActionDone")[0]);
            // Once the action is done there is no open prompt, so a further placement is refused.
            Refused(() => GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { borders[0] }, mm));
        }

        [Fact]
        public void ExpansionAddsAColumnOnTheChosenSide()
        {
            GameLogicController.PlaceWorker(game, ActionFieldType.EarnFarmFields, p1, mm);
            // Choosing the expansion instead of fences asks for a side; Top is refused here while
            // Left is accepted.
            GameLogicController.CompleteActionOptional(game, p1, true, mm);
            Assert.Equal(ReplyType.Direction, Prompt);
            Refused(() => GameLogicController.CompleteActionChooseDirection(game, p1, BorderDirection.Top, mm));

            GameLogicController.CompleteActionChooseDirection(game, p1, BorderDirection.Left, mm);

            // 12 fields plus a new column of three makes 15.
            Assert.Equal(15, Farm.FarmFields.Count);
            Assert.Equal(3, game.EarnFarmFieldsLeft);
            var args = Last("DisplayPlayerEarnFarmFieldsAction");
            Assert.Equal(BorderDirection.Left, args[1]);
            // The callback gives the id of a new field, which must be the left neighbour of field
            // 0 in the old first column.
            Assert.Same(Farm.FarmFields[(int)args[2]], Farm.FarmFields[0].LeftNeighbour(Farm));
            Assert.Equal(1, Farm.RessourcePool.Borders); // the field's fence stays unplaced
            Assert.Equal(p1, Last("DisplayActionDone")[0]);
        }

        [Fact]
        public void DoneLeavesTheRestOfTheStepUndone()
        {
            GameLogicController.PlaceWorker(game, ActionFieldType.FutterTrog, p1, mm);
            // Done closes the trough prompt without placing anything, so the supply keeps its 10
            // and the turn is ready to end.
            GameLogicController.CompleteActionDone(game, p1, mm);

            Assert.Equal(10, game.FutterTrogLeft);
            Assert.Null(game.PlayerRoundDescriptions[p1].ActionToComplete);
            Assert.Equal(p1, Last("DisplayEndTurnReady")[0]);
            Assert.Equal(p1, Last("DisplayActionDone")[0]);
        }

        [Fact]
        public void TroughsTheFirstFreeTheNextPaidWithinTheSupply()
        {
            Give(wood: 1);
            GameLogicController.PlaceWorker(game, ActionFieldType.FutterTrog, p1, mm);
            // With 1 wood the prompt offers two troughs: the free first one and one paid with 1
            // wood.
            Assert.Equal(new object[] { 2, new Dictionary<RessourceType, int> { { RessourceType.Wood, 1 } }, p1, 1 },
                Last("InteractionPlaceFutterTrog"));
            // Three troughs exceed the two offered and are refused.
            Refused(() => GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { 0, 1, 2 }, mm));

            GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { 0, 1 }, mm);

            Assert.Equal(0, Held(RessourceType.Wood));
            // Placing two takes the supply from 10 to 8, and each trough gives its field room for
            // one animal of any kind.
            Assert.Equal(8, game.FutterTrogLeft);
            Assert.True(Farm.FarmFields[0].FutterTrog);
            Assert.Equal(1, Farm.FarmFields[0].AnimalCapacities[AnimalType.Any]);
            Assert.Equal(new List<int> { 0, 1 }, Last("DisplayPlaceFutterTrogs")[1]);
        }

        [Fact]
        public void NoTroughLeftInTheSupplyKeepsTheWorkerOffTheField()
        {
            // With an empty supply the worker placement fails: the field stays unoccupied and no
            // prompt is raised.
            game.FutterTrogLeft = 0;
            GameLogicController.PlaceWorker(game, ActionFieldType.FutterTrog, p1, mm);
            Assert.Equal(System.Guid.Empty, game.ActionFields[ActionFieldType.FutterTrog].OccupiedBy);
            Assert.Equal(0, mm.Count("InteractionPlaceFutterTrog"));
        }

        [Fact]
        public void StallIsBuiltOnAFreeFieldFromTheSupply()
        {
            Give(stone: 3, reed: 1);
            GameLogicController.PlaceWorker(game, ActionFieldType.Stallstallung, p1, mm); // no stall to upgrade: no question
            Assert.Equal(new object[] { BuildingType.Stall, p1 }, Last("InteractionPlaceBuilding"));
            // The dwelling's field already holds a building, so it cannot take the stall.
            Refused(() => GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { Dwelling }, mm));

            GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { 7 }, mm);

            Assert.Equal(BuildingType.Stall, Farm.FarmFields[7].Building);
            Assert.Equal(3, game.StallStallungLeft);
            // The stall takes all 3 stone and leaves the 1 reed; the stall supply drops to 3 and
            // the field gets room for 3 animals.
            Assert.Equal(0, Held(RessourceType.Stone));
            Assert.Equal(1, Held(RessourceType.Reed));
            Assert.Equal(3, Farm.FarmFields[7].AnimalCapacities[AnimalType.Any]);
            Assert.Equal(new object[] { BuildingType.Stall, p1, 7 }, Last("DisplayPlaceBuilding"));
        }

        [Fact]
        public void StallUpgradeIsChosenThenPaidInWoodOrStoneAsThePlayerSays()
        {
            Give(wood: 5, stone: 5, reed: 1); // enough to build a stall too, so the player is asked
            // The field and the building list are both set, so the farm sees a stall on field 7
            // that can be upgraded.
            Farm.FarmFields[7].Building = BuildingType.Stall;
            Farm.Buildings[BuildingType.Stall] = new List<int> { 7 };

            GameLogicController.PlaceWorker(game, ActionFieldType.Stallstallung, p1, mm);
            Assert.Equal(new object[] { "Optional_Stallung", p1 }, Last("InteractionOptional"));
            GameLogicController.CompleteActionOptional(game, p1, true, mm);
            Assert.Equal(BuildingType.Stallung, Last("InteractionUpgradeStall")[0]);
            Assert.IsType<UpgradeStallAction>(game.PlayerRoundDescriptions[p1].ActionToComplete); // the screen reads it
            // Field 6 has no stall, so only field 7 is accepted.
            Refused(() => GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { 6 }, mm));
            GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { 7 }, mm);
            // The upgrade costs 5, paid in wood or stone as the player chooses, so reed is
            // refused.
            Assert.Equal(new object[] { 5, p1, ActionFieldType.Stallstallung }, Last("InteractionPayWoodStone"));
            Refused(() => GameLogicController.CompleteActionChooseRessource(game, p1, RessourceType.Reed, mm));

            GameLogicController.CompleteActionChooseRessource(game, p1, RessourceType.Stone, mm);

            // Paying in stone spends all 5 stone and keeps all 5 wood.
            Assert.Equal(0, Held(RessourceType.Stone));
            Assert.Equal(5, Held(RessourceType.Wood));
            Assert.Equal(BuildingType.Stallung, Farm.FarmFields[7].Building);
            Assert.Equal(new object[] { BuildingType.Stallung, p1, new List<int> { 7 } }, Last("DisplayUpgradeStalls"));
        }

        [Fact]
        public void AnOpenPromptIsAskedAgainAfterSaveAndLoadAndStillTakesItsAnswer()
        {
            Give(wood: 5, stone: 5);
            Farm.FarmFields[7].Building = BuildingType.Stall;
            Farm.Buildings[BuildingType.Stall] = new List<int> { 7 };
            GameLogicController.PlaceWorker(game, ActionFieldType.Stallstallung, p1, mm);
            GameLogicController.CompleteActionOptional(game, p1, true, mm);
            GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { 7 }, mm);

            // Serializing and deserializing gives a separate game object in which the prompt is
            // still open.
            var loaded = JsonHelper.Deserialize<Game>(JsonHelper.Serialize(game));
            var open = loaded.PlayerRoundDescriptions[p1].ActionToComplete;
            // Running the open action again returns false because it still waits for its answer,
            // and it asks again, so the pay prompt has now been raised twice.
            Assert.False(ActionController.CheckAndExecuteAction(open, loaded, loaded.Players[p1], mm));
            Assert.Equal(2, mm.Count("InteractionPayWoodStone"));
            // The loaded copy takes the answer; paying in wood spends all 5 wood there.
            GameLogicController.CompleteActionChooseRessource(loaded, p1, RessourceType.Wood, mm);

            Assert.Equal(BuildingType.Stallung, loaded.Players[p1].Farm.FarmFields[7].Building);
            Assert.Equal(0, loaded.Players[p1].Farm.RessourcePool.Ressources[RessourceType.Wood]);
            Assert.Null(loaded.PlayerRoundDescriptions[p1].ActionToComplete);
        }

        [Fact]
        public void SpecialBuildingIsChosenAmongTheBuildableThenPlacedAndPaid()
        {
            Give(wood: 3, stone: 1);
            GameLogicController.PlaceWorker(game, ActionFieldType.Fortress, p1, mm);
            // Only buildings player one can build now are offered; Liegestallung needs a stall to
            // upgrade, so it is left out.
            var offered = (List<BuildingType>)Last("InteractionChooseSpecialBuilding")[0];
            Assert.Contains(BuildingType.Kehlhof, offered);
            Assert.DoesNotContain(BuildingType.Liegestallung, offered); // no stall to upgrade
            Refused(() => GameLogicController.CompleteActionChooseBuilding(game, p1, BuildingType.Liegestallung, mm));
            // Done is refused while a building is still to be chosen.
            Refused(() => GameLogicController.CompleteActionDone(game, p1, mm));

            GameLogicController.CompleteActionChooseBuilding(game, p1, BuildingType.Kehlhof, mm);
            Assert.Equal(new object[] { BuildingType.Kehlhof, p1 }, Last("DisplayChooseSpecialBuilding"));
            Refused(() => GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { Dwelling }, mm));
            GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { 0 }, mm);

            Assert.Equal(new object[] { BuildingType.Kehlhof, p1, 0 }, Last("DisplayPlaceBuilding"));
            // Wood and stone both end at 0, and the bought building leaves the shared offer.
            Assert.Equal(0, Held(RessourceType.Wood) + Held(RessourceType.Stone));
            Assert.DoesNotContain(BuildingType.Kehlhof, game.AvailableBuildings);
        }

        [Fact]
        public void BuildingNeedsTheFieldItsPreconditionsAllow()
        {
            Give(5, 5, 5);
            GameLogicController.PlaceWorker(game, ActionFieldType.Fortress, p1, mm);
            GameLogicController.CompleteActionChooseBuilding(game, p1, BuildingType.KleinerAnbau, mm); // next to the dwelling
            // Field 9 is far from the dwelling on field 3, so the building's rule refuses it;
            // field 0 lies beside the dwelling.
            Refused(() => GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { 9 }, mm));
            GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { 0 }, mm);
            Assert.Equal(BuildingType.KleinerAnbau, Farm.FarmFields[0].Building);
        }

        [Fact]
        public void DwellingIsUpgradedOnItsOwnField()
        {
            Give(5, 5, 5);
            GameLogicController.PlaceWorker(game, ActionFieldType.Fortress, p1, mm);
            GameLogicController.CompleteActionChooseBuilding(game, p1, BuildingType.Fachwerkhaus, mm);
            // Fachwerkhaus replaces the existing Wohnhuette, so the prompt asks for that
            // building's field, and field 0 is refused.
            Assert.Equal(new object[] { BuildingType.Wohnhuette, p1 }, Last("InteractionUpgradeWohnhuette"));
            Refused(() => GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { 0 }, mm));

            GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { Dwelling }, mm);

            Assert.Equal(new object[] { BuildingType.Fachwerkhaus, p1, Dwelling }, Last("DisplayUpgradeWohnhuette"));
            Assert.Equal(BuildingType.Fachwerkhaus, Farm.FarmFields[Dwelling].Building);
            // After the upgrade the dwelling's old type is gone from the building list.
            Assert.DoesNotContain(BuildingType.Wohnhuette, Farm.Buildings.Keys);
        }

        [Fact]
        public void OptionalActionOfABuildingEarnsAChosenResourceOncePerRound()
        {
            Build(BuildingType.Kehlhof, 0);
            var reed = Held(RessourceType.Reed);

            GameLogicController.AdditionalAction(game, p1, "Optional_Kehlhof", mm);
            Assert.Equal(p1, Last("InteractionPlayerEarnChosenRessource")[0]);
            // WoodStone is not a single resource this action can earn, so it is refused.
            Refused(() => GameLogicController.CompleteActionChooseRessource(game, p1, RessourceType.WoodStone, mm));
            GameLogicController.CompleteActionChooseRessource(game, p1, RessourceType.Reed, mm);

            Assert.Equal(reed + 1, Held(RessourceType.Reed));
            Assert.Null(game.PlayerRoundDescriptions[p1].ActionToComplete);
            Assert.Equal(p1, Last("DisplayPlayerControls")[0]); // back to the done worker action
            // A second use in the same round raises no callback at all.
            var calls = mm.Calls.Count;
            GameLogicController.AdditionalAction(game, p1, "Optional_Kehlhof", mm);
            Assert.Equal(calls, mm.Calls.Count);
        }

        [Fact]
        public void MovingATroughOrStallNeedsAFittingTargetAndAnEmptySource()
        {
            Build(BuildingType.Bauschreinerei, 0);
            Farm.FarmFields[1].FutterTrog = true;
            Farm.FarmFields[2].FutterTrog = true;

            GameLogicController.AdditionalAction(game, p1, "Optional_Bauschreinerei", mm);
            Assert.Equal(ReplyType.MoveStallTrough, Prompt);
            Refused(() => GameLogicController.CompleteActionMoveStallTrough(game, p1, 4, 5, true, mm)); // no trough on 4
            Refused(() => GameLogicController.CompleteActionMoveStallTrough(game, p1, 1, 2, true, mm)); // 2 has one
            Refused(() => GameLogicController.CompleteActionMoveStallTrough(game, p1, Dwelling, 5, false, mm)); // not a stall

            // Field 1 holds a trough and field 5 holds none, so the move succeeds and the trough
            // flag passes from 1 to 5.
            GameLogicController.CompleteActionMoveStallTrough(game, p1, 1, 5, true, mm);

            Assert.False(Farm.FarmFields[1].FutterTrog);
            Assert.True(Farm.FarmFields[5].FutterTrog);
            Assert.Equal(new object[] { p1, 1, 5, true }, Last("DisplayMoveStallOrThrough"));
            Assert.Null(game.PlayerRoundDescriptions[p1].ActionToComplete);
        }
    }
}
