/*
 * The player picks one animal kind from a list and gains Amount of that kind in their farm pool.
 * Run opens an Animal prompt, and ChooseAnimal, called with the answer, checks the kind, adds the
 * animals, counts them as collected and reports the gain.
 */
using System.Collections.Generic;
using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// The player earns Amount animals of a kind of their choice among AnimalTypes
    /// (InteractionPlayerChoseAnimal, answered with CompleteActionChooseAnimal); they arrive
    /// unplaced.
    /// </summary>
    public class EarnChosenAnimalAction : ActionBase
    {
        public List<AnimalType> AnimalTypes { get; set; } = new List<AnimalType>();

        public int Amount { get; set; } = 1;

        public EarnChosenAnimalAction()
        {
            ActionType = ActionType.EarnChosenAnimal;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            // With an empty list the action finishes at once and nothing is earned; otherwise Open
            // leaves the prompt open and returns false.
            return AnimalTypes.Count == 0 || Open(game, player, ReplyType.Animal, mm);
        }

        internal override void Ask(Game game, Player player, IABVMessageManager mm)
        {
            // The callback gets a copy, so changes to the sent list do not reach the saved
            // AnimalTypes.
            mm.InteractionPlayerChoseAnimal(new List<AnimalType>(AnimalTypes), player.Id);
        }

        internal override AnswerResult ChooseAnimal(Game game, Player player, AnimalType animal, IABVMessageManager mm)
        {
            if (!AnimalTypes.Contains(animal))
            {
                return AnswerResult.Refused;
            }
            // For example, holding 1 pig with Amount 2 leaves 3 pigs.
            player.Farm.RessourcePool.Animals[animal] += Amount;
            player.Collected.Count(null, new Dictionary<AnimalType, int> { { animal, Amount } });
            mm.DisplayPlayerEarnAnimal(animal, player.Id, Amount);
            return AnswerResult.Finished;
        }
    }
}
