/*
 * Run offers the choice only when at least one kind qualifies, and Open leads to Ask, which sends
 * the list of payable kinds. The answer comes back to ChooseAnimal. It checks the kind again,
 * takes from fields only what unplaced animals cannot cover, lowers the pool by the full amount
 * and recalculates capacity. Payable is the one filter all three use.
 */
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// The player gives up Amount animals of a kind of their choice among the kinds they own that
    /// many of (InteractionPlayerPayChosenAnimal, answered with CompleteActionChooseAnimal):
    /// unplaced ones first, then from their fields (DisplayAnimalRemoved), reported with
    /// DisplayPayAnimal. Nothing is asked when the player owns too few of every kind.
    /// </summary>
    public class PayChosenAnimalAction : ActionBase
    {
        public int Amount { get; set; } = 1;

        public PayChosenAnimalAction()
        {
            ActionType = ActionType.PayChosenAnimal;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            // With no payable kind the action ends at once (true); otherwise the result is
            // whatever Open returns.
            return Payable(player).Count == 0 || Open(game, player, ReplyType.Animal, mm);
        }

        internal override void Ask(Game game, Player player, IABVMessageManager mm)
        {
            mm.InteractionPlayerPayChosenAnimal(Payable(player), player.Id);
        }

        internal override AnswerResult ChooseAnimal(Game game, Player player, AnimalType animal, IABVMessageManager mm)
        {
            // The answer is checked against the same list that Ask offered.
            if (!Payable(player).Contains(animal))
            {
                return AnswerResult.Refused;
            }
            var farm = player.Farm;
            int unplaced;
            // TryGetValue leaves unplaced at 0 when the kind has no unplaced animals.
            PlayerController.GetUnplacedAnimals(player).TryGetValue(animal, out unplaced);
            // For example, Amount 3 with 1 unplaced takes 2 from fields. When unplaced covers
            // Amount, fromFields is 0 or less and the loop removes nothing.
            var fromFields = Amount - unplaced;
            // Fields are visited by ascending id, so the same fields are emptied first each time.
            foreach (var field in farm.FarmFields.Values.OrderBy(f => f.Id))
            {
                int present;
                if (fromFields <= 0 || !field.CurrentAnimalsPresent.TryGetValue(animal, out present) || present == 0)
                {
                    continue;
                }
                // taken is the smaller of present and fromFields: a field with 1 sheep and
                // fromFields 2 gives 1, leaving 1 for the next field.
                var taken = present < fromFields ? present : fromFields;
                if (taken == present)
                {
                    // An emptied kind is removed rather than left at zero.
                    field.CurrentAnimalsPresent.Remove(animal);
                }
                else
                {
                    field.CurrentAnimalsPresent[animal] = present - taken;
                }
                farm.PlacedAnimals[animal] -= taken;
                fromFields -= taken;
                mm.DisplayAnimalRemoved(player.Id, animal, field.Id, taken);
            }
            // The pool counts placed and unplaced animals alike, so the whole Amount comes off it
            // here.
            farm.RessourcePool.Animals[animal] -= Amount;
            FarmController.RecalculateAnimalCapacity(farm, game, false);
            mm.DisplayPayAnimal(new Dictionary<AnimalType, int> { { animal, Amount } }, player.Id, ActionFieldType);
            return AnswerResult.Finished;
        }

        private List<AnimalType> Payable(Player player)
        {
            // Any is skipped because it keys only capacities, never counts.
            return player.Farm.RessourcePool.Animals.Where(kv => kv.Key != AnimalType.Any && kv.Value >= Amount).Select(kv => kv.Key).ToList();
        }
    }
}
