/*
 * Asks a player to place borders. An AI-controlled player places them through the selected AI,
 * which is given only the game data and the player. A human player gets the screen manager's
 * border interaction with the costs, the number to place and the free count, and the promise waits
 * for that interaction.
 */
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Commands
{
    public class InteractionPlaceBorderCommand : ICommand
    {
        Guid playerId;
        /// <summary>
        /// The costs per resource type, the borders to place and the free borders are passed only
        /// to the UI interaction.
        /// </summary>
        Dictionary<RessourceType, int> payDictionary;
        int borderstoplace;
        int freeborders;

        public InteractionPlaceBorderCommand(int borderstoplace, Dictionary<RessourceType, int> payDictionary, Guid playerId, int freeborders)
        {
            this.payDictionary = payDictionary;
            this.playerId = playerId;
            this.borderstoplace = borderstoplace;
            this.freeborders = freeborders;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                var game = GameHolder.Instance.GetCurrentGameData();
                // AI control: an AI player in a local game, or any local player while AlwaysAI is
                // set.
                if ((game.IsLocal && game.AiPlayers.Contains(playerId)) || (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(playerId)))
                {
                    var playerno = (playerId == game.Data.PlayerOneID) ? 0 : 1;
                    AIHolder.Instance.SelectedAI(playerno).AI.
                               DoPlaceBorders(game.Data, game.Data.Players[playerId], MessageManager.Instance);
                    // The AI path resolves as soon as DoPlaceBorders returns.
                    def.Resolve();
                }
                else
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.
                    InteractionPlaceBorder(payDictionary, playerId, borderstoplace, freeborders).Done(() =>
                    {
                        // The unbraced else covers the whole InteractionPlaceBorder statement, so
                        // resolving here follows that interaction's promise.
                        def.Resolve();
                    });
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }
    }
}
