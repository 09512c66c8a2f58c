/*
 * Asks a player which animal to pay from a given list and sends the decision to an AI or to the
 * game screen. The AI takes over when the player is an AI in a local game, or when AlwaysAI is set
 * and the player is local. For human players the screen opens the same animal-choice interaction
 * that InteractionPlayerEarnChosenAnimal uses. In both cases the promise resolves right after
 * handing off and does not wait for the choice.
 */
namespace Assets.Scripts.Commands
{
    using System;
    using System.Collections.Generic;
    using ddNet.Logic.ABV.AI;
    using ddNet.Logic.ABV.Model;
    using Promises;
    using Assets.Scripts;
    using global::Assets.Scripts.AIBehaveRuntime;

    using global::Assets.Scripts.GameScreen;

    public class InteractionPlayerPayChosenAnimalCommand : ICommand
    {
        private Guid playerId;

        /// <summary>
        /// Candidate animals for payment, forwarded as given.
        /// </summary>
        private List<AnimalType> animalTypes;

        public InteractionPlayerPayChosenAnimalCommand(List<AnimalType> animalTypes, Guid playerId)
        {
            this.animalTypes = animalTypes;
            this.playerId = playerId;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();

            try
            {
                var gamedata = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData();
                if (gamedata.IsLocal && gamedata.AiPlayers.Contains(this.playerId) || (AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.AlwaysAI && gamedata.LocalPlayers.Contains(this.playerId)))
                {
                    // Only two slots are distinguished: PlayerOneID gives 0 and any other id gives
                    // 1.
                    var playerNumber = this.playerId == gamedata.Data.PlayerOneID ? 0 : 1;
                    // The AI receives the animal list and pays from it through
                    // MessageManager.Instance.
                    AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.SelectedAI(playerNumber).AI.DoPlayerPayChosenAnimal(gamedata.Data, gamedata.Data.Players[this.playerId], this.animalTypes, MessageManager.Instance);
                }
                else
                {
                    // The screen path uses InteractionPlayerChooseAnimal, the same call made when
                    // earning an animal.
                    MainGameScreenManager.Instance.InteractionPlayerChooseAnimal(animalTypes, this.playerId);
                }

                // Resolves in both branches once the hand-off returns.
                deferred.Resolve();
            }
            catch (Exception ex)
            {
                deferred.Reject(ex);
            }

            return deferred.Promise();
        }
    }
}
