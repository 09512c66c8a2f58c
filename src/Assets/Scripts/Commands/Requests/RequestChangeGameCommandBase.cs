using System;
using System.Collections.Generic;
using Assets.Scripts.Commands.Displays;
using Assets.Scripts.GameScreen;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.Logic.ABV.Model;
using Promises;

namespace Assets.Scripts.Commands.Requests
{
    /// <summary>
    /// Opens one of the player's games in place of the open one (a tile of the running-games
    /// list, "go to next game"). An online game is asked of the server, so it is opened as the
    /// server holds it; a local game is taken from the game holder. A game that has not begun is
    /// started as a new one; an ended online game whose replay the player kept is replayed from
    /// its moves; any other is reloaded (set back to its last step, which is replayed).
    /// </summary>
    public abstract class RequestChangeGameCommandBase : ICommand
    {
        protected Guid gameId;

        protected RequestChangeGameCommandBase(Guid gameid)
        {
            this.gameId = gameid;
        }

        /// <summary>
        /// The game's own setup of the game about to open; it makes sure the holder has an entry
        /// for it.
        /// </summary>
        protected abstract void AdditionalGameSetupStep(IBaseGameBase game);

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                GameData<Game, Player, Statistics> held;
                if (GameHolder.Instance.Games.TryGetValue(this.gameId, out held) && held.IsLocal)
                {
                    Open(held.Data);
                    def.Resolve();
                }
                else
                {
                    MessageManager.GameHub.Game(new GameSignal { GameId = this.gameId })
                        .Done(reply =>
                        {
                            if (!reply.Game.MetaGameInfos.GameEnded)
                            {
                                Settle(def, () => Open(reply.Game));
                                return;
                            }
                            // An ended game is replayed when the player has kept its replay;
                            // otherwise it opens on its end screen.
                            MessageManager.GameHub.Replay(new GameSignal { GameId = this.gameId })
                                .Done(replay => Settle(def, () =>
                                {
                                    LeaveOpenGame();
                                    MessageManager.Instance.TryDisplay(new DisplayReplayGameCommand(replay));
                                }))
                                .Fail(() => Settle(def, () => Open(reply.Game)));
                        })
                        .Fail(() => def.Reject(new Exception("The server did not give the game " + this.gameId)));
                }
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }

        private void Open(Game game)
        {
            AdditionalGameSetupStep(game);
            var holder = GameHolder.Instance;
            var gameData = holder.Games[game.Id];
            gameData.Data = game;
            if (!gameData.IsLocal)
            {
                // Online, the signed-in player is the one who moves at this device.
                gameData.LocalPlayers = new List<Guid>();
                if (game.Players.ContainsKey(ddNetIdentityManager.Instance.ddNetId))
                {
                    gameData.LocalPlayers.Add(ddNetIdentityManager.Instance.ddNetId);
                }
            }

            LeaveOpenGame();
            holder.CurrentGameGuid = game.Id;
            LPManager.Instance.CurrentGameID = game.Id;
            LPManager.Instance.CurrentGameIsLocal = gameData.IsLocal;

            if (game.CurrentRound == -1)
            {
                MessageManager.Instance.TryDisplay(new DisplayReadyToPlayCommand(game.Id));
            }
            else
            {
                MessageManager.Instance.TryDisplay(new DisplayReloadGameCommand(game, gameData.IsLocal));
            }
        }

        /// <summary>The open game is left: a local one is saved, its queued commands and its farms go.</summary>
        private static void LeaveOpenGame()
        {
            if (GameHolder.Instance.CurrentGameGuid != Guid.Empty)
            {
                MainGameScreenManager.Instance.SaveLocalGame();
                MessageManager.Instance.EmptyQueues();
                MainGameScreenManager.Instance.LeftPlayArea.ClearAll();
                MainGameScreenManager.Instance.RightPlayArea.ClearAll();
            }
        }

        /// <summary>Runs the step and settles the command's promise by how it went.</summary>
        private static void Settle(Deferred<Exception> def, Action step)
        {
            try
            {
                step();
                def.Resolve();
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
        }
    }
}
