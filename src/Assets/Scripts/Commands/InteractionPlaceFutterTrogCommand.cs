/*
 * Asks a player to place feeding troughs, handing the decision either to an AI or to the main game
 * screen. Execute checks whether the player is AI-controlled in a local game, or whether AI is
 * forced for every local player. If so, the selected AI places troughs from the game state alone
 * and the promise resolves at once. Otherwise the screen runs the interaction with the stored pay
 * dictionary, trough count and free amount, and the promise resolves when that interaction reports
 * Done.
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

    public class InteractionPlaceFutterTrogCommand : ICommand
    {
        private Guid playerId;

        private Dictionary<RessourceType, int> payDictionary;

        /// <summary>
        /// How many troughs to place; it is used only on the screen path.
        /// </summary>
        private int futtertrogtoplace;

        /// <summary>
        /// Passed unchanged to the screen interaction; the AI path ignores it, as it does the pay
        /// dictionary.
        /// </summary>
        private int freeAmount;
        public InteractionPlaceFutterTrogCommand(int futtertrogtoplace, Dictionary<RessourceType, int> payDictionary, Guid playerId, int freeAmount)
        {
            this.freeAmount = freeAmount;
            this.payDictionary = payDictionary;
            this.playerId = playerId;
            this.futtertrogtoplace = futtertrogtoplace;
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

                // && binds tighter than ||, so this reads as (local game and player is an AI) or
                // (AlwaysAI and player is local).
                if (currentgame.IsLocal && currentgame.AiPlayers.Contains(this.playerId) || (AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.AlwaysAI && currentgame.LocalPlayers.Contains(this.playerId)))
                {
                    // Any id other than PlayerOneID maps to slot 1; for example, the player-one id
                    // gives SelectedAI(0) and every other id gives SelectedAI(1).
                    var playerNumber = this.playerId == currentgame.Data.PlayerOneID ? 0 : 1;
                    // The game data is fetched again from the holder instead of reusing
                    // currentgame, and the player is looked up by id in Data.Players.
                    AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.SelectedAI(playerNumber).AI.DoPlaceFutterTrog(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data.Players[playerId], MessageManager.Instance);
                    deferred.Resolve();
                }

                else
                MainGameScreenManager.Instance.InteractionPlaceFuttertrog(this.playerId, this.payDictionary, this.futtertrogtoplace, this.freeAmount).Done(
                    () =>
                    {
                        // The screen path resolves only from this Done callback, so the command
                        // completes when the player finishes placing.
                        deferred.Resolve();
                    });
            }
            catch (Exception ex)
            {
                // Exceptions raised synchronously in either branch reject the promise with that
                // exception.
                deferred.Reject(ex);
            }

            return deferred.Promise();
        }
    }
}
