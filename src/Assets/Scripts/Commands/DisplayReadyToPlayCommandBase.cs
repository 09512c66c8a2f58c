/*
 * Moves from the menu to the game screen for one game and starts it, as a chain of transitions and
 * promises. Execute stops the theme, starts game music and hides the loading blocker. The
 * "ToLoadingScreen" transition then runs the subclass setup, swaps the screens and inits the game
 * screen. "PlayStart" updates the HUD, runs the start animation over the players in sorted order
 * and calls StartGame. The returned promise resolves only once StartGame has finished and
 * Reloading is cleared.
 */
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.Mechanics.ELO_Rating;
using UnityEngine;
using ddNet.Logic.Base.ddNetMessaging;
using Assets._DDNetSharedScripts;
using Assets._DDNetSharedScripts.Analytics;
using Assets.Scripts.Controllers;
using Assets.Scripts.GameScreen;
using Promises;
using Assets.Scripts.Bridges;
using ddNet.Logic.ABV.Model;

namespace Assets.Scripts.Commands
{
    public abstract class DisplayReadyToPlayCommandBase : ICommand
    {
        protected Guid gameId;

        public DisplayReadyToPlayCommandBase(Guid gameid)
        {
            this.gameId = gameid;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                
                SoundManager.Instance.Stop("Theme");
                SoundManager.Instance.StartPlayingGameMusic();
                LoadingBlockerManager.Instance.HideBlock();

                try
                {
                    zfTransitionQueueManager.Instance.Play("ToLoadingScreen", () =>
                    {

                        AdditionalSetup();
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.gameObject.SetActive(false);
                        MainGameScreenManager.Instance.gameObject.SetActive(true);
                        MainGameScreenManager.Instance.InitGameScreen(false, false, this.gameId).Done(() =>
                        {

                            zfTransitionQueueManager.Instance.Play("PlayStart", () =>
                            {
                                Game game = GameHolderBase<Game, Player, Statistics>.Instance.Games[this.gameId].Data;
                                MainGameScreenManager.Instance.UpdateHUDInfos(true).Done(() =>
                                {
                                    // A missing or empty sort order is rebuilt as player one then
                                    // player two and written back into the game, so later readers
                                    // see it too.
                                    if (game.PlayerGuidsSorted == null || game.PlayerGuidsSorted.Count == 0)
                                    {
                                        game.PlayerGuidsSorted = new List<Guid>();
                                        game.PlayerGuidsSorted.Add(game.PlayerOneID);
                                        game.PlayerGuidsSorted.Add(game.PlayerTwoID);
                                    }

                                    List<IBasePlayerBase> allPlayers = new List<IBasePlayerBase>();
                                    // Every sorted id must be a key in game.Players.
                                    foreach (Guid playerguid in game.PlayerGuidsSorted)
                                    {
                                        allPlayers.Add(game.Players[playerguid]);
                                    }

                                    GameOverlaysManager.Instance.DoStartAnimation(allPlayers).Done(() =>
                                        {

                                            this.StartGame().Done(() =>
                                           {
                                               // Reloading is reset here, at the end of the chain,
                                               // before the command's promise resolves.
                                               MainGameScreenManager._.Reloading = false;
                                               def.Resolve();
                                               return;
                                           });
                                            return;
                                        });
                                    return;
                                });
                                return;
                            });
                            return;
                        } );
                        return;
                    });
                }
                catch (Exception e)
                {
                    def.Reject(e);
                }

            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Runs first inside the transition callback, before the menu is hidden and the game screen
        /// shown.
        /// </summary>
        protected abstract void AdditionalSetup();

        /// <summary>
        /// Starts the game through the bridge, then sets the first turn's deadline to the current
        /// server time plus the game's TimeForTurn, and resolves at once since nothing here waits.
        /// </summary>
        protected virtual Promise StartGame()
        {
            var def = new Deferred();

            GameControllerBridge.StartGame(GameHolderBase<Game, Player, Statistics>.Instance.Games[this.gameId].Data, MessageManager.Instance);
            // For example, a TimeForTurn of 30 seconds makes the turn due 30 seconds after the
            // server time read here.
            GameHolderBase<Game, Player, Statistics>.Instance.Games[this.gameId].Data.MetaGameInfos.NextTurnDueTime = ServerTimeHolder.Instance.Time +
                                                                                           GameHolderBase
                                                                                               <Game, Player, Statistics>
                                                                                               .Instance.Games[gameId]
                                                                                               .Data.MetaGameInfos
                                                                                               .TimeForTurn;
            def.Resolve();

            return def.Promise();
        }

    }
}
