/*
 * Hands a player over to the AI in a known game through the game controller bridge. If that player
 * is one of the game's local players, scores are set up from the holder's current game, the end
 * game is displayed and the "Exit" menu transition starts. An unknown game id leaves everything
 * unchanged. The command resolves either way unless an exception rejects it.
 */
using Assets.Scripts.Bridges;
using Assets.Scripts.GameScreen;
using Promises;
using System;
using ddNet.Logic.ABV.Model;
using UnityEngine;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayAiTakeOverCommand : ICommand
    {
        private Guid _takeOverId;

        private Guid gameId;

        public DisplayAiTakeOverCommand(Guid takeOverId, Guid gameid)
        {
            this._takeOverId = takeOverId;
            this.gameId = gameid;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                // The id is checked first so the lookups below always find the game.
                if (GameHolderBase<Game, Player, ddNet.Logic.ABV.Model.Statistics>.@_.Games.ContainsKey(this.gameId))
                {
                    GameControllerBridge.AiTakeOver(GameHolderBase<Game, Player, Statistics>.@_.Games[this.gameId].Data, this._takeOverId,
	                    MessageManager.Instance);
                    if (GameHolderBase<Game, Player, Statistics>.@_.Games[this.gameId].LocalPlayers.Contains(this._takeOverId))
	                {
		                zfMonoBehaviourSingleton<ScoresManager>.Instance.Init(GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data, true);
		                MainGameScreenManager._.DisplayEndGame();
	                    MainGameScreenManager._.MenuTweener.StartTransition("Exit", null);
                        def.Resolve();
                    }
                }

                def.Resolve();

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
    }
}
