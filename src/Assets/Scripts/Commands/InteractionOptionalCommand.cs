/*
 * Offers a player an optional action. An AI-controlled player decides through the selected AI. A
 * local human gets a yes/no panel whose text is the localization of locaCode, and each button
 * sends the answer to the message manager. Remote players, and local ones while the screen is
 * reloading, get no panel. The promise resolves without waiting for any answer.
 */
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using System.Linq;

namespace Assets.Scripts.Commands
{
    public class InteractionOptionalCommand : ICommand
    {
        Guid playerId;
        /// <summary>
        /// Localization key looked up through I2 Localization for the panel text.
        /// </summary>
        string locaCode;

        public InteractionOptionalCommand(string locaCode, Guid playerId)
        {
            this.locaCode = locaCode;
            this.playerId = playerId;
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
                    // Player one uses AI slot 0, and every other id uses 1.
                    var playerno = (playerId == game.Data.PlayerOneID) ? 0 : 1;
                    AIHolder.Instance.SelectedAI(playerno).AI.
                    DoOptional(game.Data, game.Data.Players[playerId], MessageManager.Instance);
                    def.Resolve();

                }
                else if (game.LocalPlayers.Contains(playerId) && !zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.Reloading)
                {
                    // Yes sends true and No sends false to RequestCompleteActionOptional for this
                    // player. The answer travels through the message manager, not through this
                    // command's promise.
                    zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(I2.Loc.ScriptLocalization.Get(locaCode),
                                                   () => { zfMonoBehaviourSingleton<MessageManager>.Instance.RequestCompleteActionOptional(playerId, true); },
                                                   () => { zfMonoBehaviourSingleton<MessageManager>.Instance.RequestCompleteActionOptional(playerId, false); }, false, false, false, false);
                }
                def.Resolve();
               
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }
    }
}
