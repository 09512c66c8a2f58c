using System.Collections.Generic;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.AI
{
    /// <summary>
    /// A computer player. The client hands it the game, the player it plays and the message
    /// manager whenever that player is to move (the Display* and Interaction* commands name the
    /// moment); it answers with the manager's Request* calls, and only with moves the rules allow.
    /// Each call sends at most one move that the logic answers with a further callback, so the AI
    /// goes on from there.
    /// </summary>
    public interface IabvAI
    {
        /// <summary>
        /// The player's work turn: places a worker on a village field.
        /// </summary>
        void DoPlaceWorker(Game game, Player player, IABVMessageManager mm);

        /// <summary>
        /// The worker action is done (or an animal was placed or removed in the work phase): places
        /// the next animals, else ends the action.
        /// </summary>
        void DoActionDone(Game game, Player player, IABVMessageManager mm);

        /// <summary>
        /// The breeding phase (or an animal was placed or removed in it): places the next animals,
        /// else ends the turn.
        /// </summary>
        void DoBreedingPhase(Game game, Player player, IABVMessageManager mm);

        void DoPlaceBorders(Game game, Player player, IABVMessageManager mm);

        void DoPlaceFutterTrog(Game game, Player player, IABVMessageManager mm);

        void DoUpgradeStall(Game game, Player player, IABVMessageManager mm);

        void DoUpgradeWohnhuette(Game game, Player player, IABVMessageManager mm);

        void DoPlaceBuilding(Game game, Player player, IABVMessageManager mm);

        void DoChooseSpecialBuilding(Game game, Player player, IABVMessageManager mm);

        void DoEarnFarmField(Game game, Player player, IABVMessageManager mm);

        void DoOptional(Game game, Player player, IABVMessageManager mm);

        /// <summary>
        /// Pays amount in wood or stone.
        /// </summary>
        void DoPayRessource(Game game, Player player, int amount, IABVMessageManager mm);

        void DoPlayerEarnChosenAnimal(Game game, Player player, List<AnimalType> animalTypes, IABVMessageManager mm);

        void DoPlayerPayChosenAnimal(Game game, Player player, List<AnimalType> animalTypes, IABVMessageManager mm);
    }
}
