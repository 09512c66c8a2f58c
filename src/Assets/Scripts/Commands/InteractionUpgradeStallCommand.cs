/*
 * Runs the stall-upgrade interaction for a player, either through an AI or through the main game
 * screen. The routing test matches the other interaction commands: an AI player in a local game,
 * or any local player while AlwaysAI is set, goes to the AI. On the AI path DoUpgradeStall works
 * from the game state alone and the promise resolves at once. On the screen path the building
 * type, amount, pay dictionary and player are passed on, and the promise resolves when the
 * screen's promise reports Done.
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

    public class InteractionUpgradeStallCommand : ICommand
    {
        private Guid playerId;

        private Dictionary<RessourceType, int> payDictionary;

        /// <summary>
        /// Used only by the screen path, as are the amount and the pay dictionary.
        /// </summary>
        private BuildingType buildingType;

        private int buildingamount;

        public InteractionUpgradeStallCommand(BuildingType buildingType, Dictionary<RessourceType, int> payDictionary, Guid playerId, int buildingamount)
        {
            this.payDictionary = payDictionary;
            this.playerId = playerId;
            this.buildingType = buildingType;
            this.buildingamount = buildingamount;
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
                var currentgame = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData();

                // Operator precedence gives (IsLocal && AI player) || (AlwaysAI && local player).
                if (currentgame.IsLocal && currentgame.AiPlayers.Contains(this.playerId) || (AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.AlwaysAI && currentgame.LocalPlayers.Contains(this.playerId)))
                {
                    // Maps the player-one id to slot 0 and every other id to slot 1.
                    var playerNumber = this.playerId == currentgame.Data.PlayerOneID ? 0 : 1;
                    // The game data is read from the holder again rather than through currentgame;
                    // the player entry is looked up by playerId.
                    AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.SelectedAI(playerNumber).AI.DoUpgradeStall(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data.Players[playerId], MessageManager.Instance);
                    deferred.Resolve();
                }

                else
                MainGameScreenManager.Instance.InteractionUpgradeStall(this.payDictionary, this.playerId, this.buildingType, this.buildingamount).Done(
                    () =>
                    {
                        // Resolution for the screen path happens only here, after the upgrade
                        // interaction finishes.
                        deferred.Resolve();
                    });
            }
            catch (Exception ex)
            {
                // Synchronous exceptions in either branch reject the promise with the caught
                // exception.
                deferred.Reject(ex);
            }

            return deferred.Promise();
        }
    }
}
