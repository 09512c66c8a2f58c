/*
 * Reopens a stored game on the game screen and replays its last moves before showing its state.
 * Execute swaps the menu for the game screen and marks the screen as reloading. When the subclass
 * reports a reload and can step the game back, it takes the actions of the last turn step that has
 * any. After the screen and HUD are ready it resolves, then DoReplay feeds those actions to
 * LPManager one by one and finally queues ShowReloadedGame, which clears Reloading and calls
 * DisplayReloadedGame.
 */
using System;
using System.Collections.Generic;
using Assets._DDNetSharedScripts.Analytics;
using Assets.Scripts.Bridges;
using Assets.Scripts.Controllers;
using Assets.Scripts.GameScreen;
using Promises;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.Base.ddNetMessaging;
using UnityEngine;
using Assets._DDNetSharedScripts;
using ddNet.BaseLogic.Mechanics.ELO_Rating;
using ddNet.Logic.ABV.Model;

namespace Assets.Scripts.Commands
{
    public abstract class DisplayReloadGameCommandBase<TGame, TPlayer, TStatistics> : ICommand  where TGame: IBaseGame<TGame, TPlayer, TStatistics> where TPlayer : IBasePlayer<TPlayer, TStatistics> where TStatistics : IGameStatistics
    {
        protected TGame game;
        protected bool isLocal;

        public DisplayReloadGameCommandBase(TGame game, bool isLocal)
        {
            this.game = game;
            this.isLocal = isLocal;
        }

        public string MessageAsString()
        {
            return String.Empty;
        }

        /// <summary>
        /// Opens the game screen on the stored game. A game that is under way is set back one step
        /// and that step's moves are replayed, so the screen shows them happen; then the game's
        /// state (end screen, open prompt or work phase) is shown.
        /// </summary>
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                SoundManager.Instance.Stop("Theme");
                SoundManager.Instance.StartPlayingGameMusic();
                LoadingBlockerManager.Instance.HideBlock();
                zfTransitionQueueManager.Instance.Play("ToLoadingScreen", () =>
                {
                    try
                    {
                        AdditonalSetup();
                        MenuScreenManagerBase<TGame, TPlayer, TStatistics>.Instance.gameObject.SetActive(false);
                        MainGameScreenManager.Instance.gameObject.SetActive(true);
                        // Stays true through the replay; ShowReloadedGame clears it.
                        MainGameScreenManager.Instance.Reloading = true;
                        // Setting back keeps the last step's moves, which are then replayed.
                        var replay = new List<ddNetMessageBase>();
                        // SetToPreviousState runs only when CheckIfReloading is true; if either
                        // returns false the replay list stays empty and the reloaded game is shown
                        // right away.
                        if (CheckIfReloading() && SetToPreviousState())
                        {
                            // TGame must be Game at run time for this cast; the chosen step is the
                            // latest one with at least one action, skipping later empty steps.
                            replay = ((Game)(object)game).TurnSteps.FindLast(step => step.Actions.Count > 0).Actions;
                        }
                        // The screen is initialised after the game has been stepped back, so it
                        // sees the stepped-back game.
                        MainGameScreenManager.Instance.InitGameScreen(true, false, game.Id).Done(() =>
                        {
                            zfTransitionQueueManager.Instance.Play("PlayStart", () =>
                            {
                                MainGameScreenManager.Instance.UpdateHUDInfos(true).Done(() =>
                                {
                                    // The replayed moves are shown by the displays they queue, so
                                    // this command ends first and the reloaded game is shown after
                                    // the last of them.
                                    def.Resolve();
                                    DoReplay(0, replay, () => MessageManager.Instance.TryDisplay(new ShowReloadedGame(this)));
                                });
                            });
                        });
                    }
                    catch (Exception e)
                    {
                        def.Reject(e);
                    }
                });
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }

        /// <summary>
        /// Handles messages[index] and recurses; the first message is handled at once, each later
        /// one 0.6 seconds after the one before, and oncomplete runs right after the last. With
        /// three messages they run at 0, 0.6 and 1.2 seconds; an empty list calls oncomplete
        /// straight away.
        /// </summary>
        public void DoReplay(int index, List<ddNetMessageBase> messages, System.Action oncomplete)
        {
            // Checked before the index == 0 case so an empty list completes without touching
            // messages[0].
            if (index == messages.Count)
            {
                oncomplete.Invoke();
            }
            else if (index == 0)
            {
                LPManager.Instance.HandleMessage(messages[index], true);
                this.DoReplay(++index, messages, oncomplete);
            }
            else
            {
                Run.After(0.6f, () =>
                                {
                                    LPManager.Instance.HandleMessage(messages[index], true);
                                    this.DoReplay(++index, messages, oncomplete);
                                });
            }
        }

        /// <summary>
        /// Shows the reloaded game's state from the display queue, once the replay is shown.
        /// </summary>
        private class ShowReloadedGame : ICommand
        {
            private readonly DisplayReloadGameCommandBase<TGame, TPlayer, TStatistics> reload;

            public ShowReloadedGame(DisplayReloadGameCommandBase<TGame, TPlayer, TStatistics> reload)
            {
                this.reload = reload;
            }

            public string MessageAsString()
            {
                return String.Empty;
            }

            public Promise<Exception> Execute()
            {
                var def = new Deferred<Exception>();
                try
                {
                    // Cleared before the hook so DisplayReloadedGame runs with Reloading already
                    // false.
                    MainGameScreenManager.Instance.Reloading = false;
                    reload.DisplayReloadedGame();
                    def.Resolve();
                }
                catch (Exception e)
                {
                    def.Reject(e);
                }
                return def.Promise();
            }
        }

        protected abstract void AdditonalSetup();

        protected abstract void DisplayReloadedGame();

        /// <summary>
        /// Return false to skip the replay; Execute only calls it after CheckIfReloading returned
        /// true.
        /// </summary>
        protected abstract bool SetToPreviousState();

        protected abstract bool CheckIfReloading();
    }
}
