/*
 * Upgrades a player's dwelling hut, letting the selected AI decide for AI-controlled players and
 * the main game screen handle everyone else. An AI player in a local game, or any local player
 * while AlwaysAI is set, goes to DoUpgradeWohnhuette, and the promise resolves immediately.
 * Otherwise the screen receives the player id and building type, and the command completes only
 * when the screen's promise reports Done. Exceptions thrown along the way reject the promise.
 */
namespace Assets.Scripts.Commands
{
    using System;
    using ddNet.Logic.ABV.AI;
    using ddNet.Logic.ABV.Model;
    using Promises;
    using Assets.Scripts;
    using global::Assets.Scripts.AIBehaveRuntime;
    using global::Assets.Scripts.GameScreen;

    public class InteractionUpgradeWohnhuette : ICommand
    {
        private Guid playerId;

        private BuildingType buildingType;

        public InteractionUpgradeWohnhuette(BuildingType buildingType, Guid playerId)
        {
            this.buildingType = buildingType;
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
                var currentgame = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData();

                // Evaluated as (IsLocal && AI player) || (AlwaysAI && local player).
                if (currentgame.IsLocal && currentgame.AiPlayers.Contains(this.playerId) || (AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.AlwaysAI && currentgame.LocalPlayers.Contains(this.playerId)))
                {
                    // Two-slot mapping: PlayerOneID gives 0 and any other id gives 1.
                    var playerNumber = this.playerId == currentgame.Data.PlayerOneID ? 0 : 1;
                    // The AI is not given buildingType; it decides from the game data and the
                    // player entry.
                    AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.SelectedAI(playerNumber).AI.DoUpgradeWohnhuette(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data.Players[playerId], MessageManager.Instance);
                    deferred.Resolve();
                }
                else
                {
                    MainGameScreenManager.Instance.InteractionUpgradeWohnhuette(playerId, buildingType)
                        .Done(
                            () =>
                            {
                                // The screen path resolves only when the upgrade interaction
                                // reports Done.
                                deferred.Resolve();
                            });
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised synchronously reject the promise with that exception.
                deferred.Reject(ex);
            }

            return deferred.Promise();
        }
    }
}
