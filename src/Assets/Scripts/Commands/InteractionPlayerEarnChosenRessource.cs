/*
 * Offers a local human player a choice of wood, stone or reed to earn. The current game data
 * decides the route. Players controlled by AI take the first branch, local humans get the resource
 * picker, and all other players get no interaction. The promise resolves straight after that setup
 * and does not wait for the pick.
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

    public class InteractionPlayerEarnChosenRessource : ICommand
    {
        private Guid playerId;

        /// <summary>
        /// The player id is the only input; the resource options are fixed inside Execute.
        /// </summary>
        public InteractionPlayerEarnChosenRessource(Guid playerId)
        {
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
                }
                else if (gamedata.LocalPlayers.Contains(this.playerId))
                {
                    // Throws if the id is missing from Players, which rejects the promise below.
                    var player = gamedata.Data.Players[this.playerId];
                    // The picker is set up for this player with exactly three options, listed in
                    // this order.
                    RessourceChoiceManager.Instance.Init(player, new List<RessourceType> { RessourceType.Wood, RessourceType.Stone, RessourceType.Reed });
                }

                // Resolves right after Init, before the player has picked, and also for players
                // that reached neither branch.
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
