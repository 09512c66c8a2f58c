/*
 * Starts a player's work phase on screen. Execute hides the end-turn control, refreshes the HUD,
 * and re-enables row raycasts and border visibility on both players' play areas. It then loads the
 * current player's profile image and plays the turn animation with that player's name. When the
 * animation finishes, either the AI places a worker or the worker-phase UI opens, and the promise
 * resolves only after that step.
 */
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using System.Linq;

namespace Assets.Scripts.Commands
{
    public class DisplayWorkPhaseCommand : ICommand
    {
        Guid CurrentPlayer;
        /// <summary>
        /// When false, the AI branch is skipped and the worker-phase UI is shown even for an
        /// AI-controlled player.
        /// </summary>
        bool actualplace;

        public DisplayWorkPhaseCommand(Guid currentPlayer, bool actualplace)
        {
            this.CurrentPlayer = currentPlayer;
            this.actualplace = actualplace;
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
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.HideEndTurn();
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.UpdateHUDInfos(true);

                var game = GameHolder.Instance.GetCurrentGameData();

                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.GuidToPlayAreas[game.Data.PlayerOneID].ActivateRowRaycasts();
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.GuidToPlayAreas[game.Data.PlayerOneID].CheckBorderVisibility(game.Data.Players[game.Data.PlayerOneID]);

                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.GuidToPlayAreas[game.Data.PlayerTwoID].ActivateRowRaycasts();
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.GuidToPlayAreas[game.Data.PlayerTwoID].CheckBorderVisibility(game.Data.Players[game.Data.PlayerTwoID]);

                ProfileManagerBase.GetProfileImage(game.Data.Players[CurrentPlayer].ImageUrl).Done(texture =>
                {
                    zfMonoBehaviourSingleton<GameOverlaysManager>.Instance.DoTurnAnimation(game.Data.Players[CurrentPlayer].Name, texture).Done(() =>
                    {
                        // The AI acts for a player listed as AI in a local game, or for a local
                        // player while AlwaysAI is set. Both cases also need actualplace.
                        if (actualplace && ((game.IsLocal && game.AiPlayers.Contains(CurrentPlayer)) || (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(CurrentPlayer))))
                        {
                            // Any id other than player one maps to 1, so player one uses AI slot 0
                            // and everyone else uses slot 1.
                            var playerno = (CurrentPlayer == game.Data.PlayerOneID) ? 0 : 1;
                            var ai = AIHolder.Instance.SelectedAI(playerno);
                            ai.AI.DoPlaceWorker(game.Data, game.Data.Players[CurrentPlayer], MessageManager.Instance);
                            def.Resolve();
                        }
                        else
                        {
                            // On this path the promise waits on the worker-phase display's own
                            // promise.
                            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.DisplayWorkerPhase(CurrentPlayer).Done(() =>
                            {
                                def.Resolve();
                            });
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                // Failures inside the image-loading or animation callbacks run later and are not
                // routed to this Reject.
                def.Reject(ex);
            }
            return def.Promise();
        }
    }
}
