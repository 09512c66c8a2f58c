/*
 * Lets a player pick an animal to earn from a given list, routing the pick either to the selected
 * AI or to the game screen. The AI route applies when the player is an AI in a local game, or when
 * AlwaysAI is set and the player is local. The AI slot is taken from the player's position in
 * PlayerGuidsSorted. Execute resolves as soon as the choice has been handed off and does not wait
 * for the screen to return a result.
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

    public class InteractionPlayerEarnChosenAnimal : ICommand
    {
        private Guid playerId;

        /// <summary>
        /// The candidate animals, passed unchanged to the AI or to the screen.
        /// </summary>
        private List<AnimalType> animalTypes;

        public InteractionPlayerEarnChosenAnimal(List<AnimalType> animalTypes, Guid playerId)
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
                // Grouping is (IsLocal && AI player) || (AlwaysAI && local player); every other
                // player goes to the screen.
                if (gamedata.IsLocal && gamedata.AiPlayers.Contains(this.playerId) || (AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.AlwaysAI && gamedata.LocalPlayers.Contains(this.playerId)))
                {
                    // The AI slot is the player's position in the sorted id list; for example, a
                    // player listed second gets SelectedAI(1).
                    var playerNumber = gamedata.Data.PlayerGuidsSorted.IndexOf(this.playerId);
                    AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.SelectedAI(playerNumber).AI.DoPlayerEarnChosenAnimal(gamedata.Data, gamedata.Data.Players[playerId], this.animalTypes, MessageManager.Instance);
                }
                else
                {
                    // The screen shows the animal choice; this call is not awaited.
                    MainGameScreenManager.Instance.InteractionPlayerChooseAnimal(animalTypes, this.playerId);
                }

                // Resolves once, after either branch, so callers continue before a human player
                // has chosen.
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
