/*
 * Command that shows the end-game screen with both players' score details, their totals, the
 * winner and how the game ended, then refreshes the village view. Its promise resolves only once
 * the screen's own promise completes, so whoever waits on this command waits for the screen and
 * not just for Execute to return.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayEndGameCommand : ICommand
    {
        #region fields

        /// <summary>
        /// Score details and float totals for the two players, passed to the screen in player 1,
        /// player 2 order.
        /// </summary>
        private ABVScoreDetail _player1ScoreDetail;
        private ABVScoreDetail _player2ScoreDetail;
        private Guid winnerId;
        private bool regularwin;
        private bool surrender;
        private float totalplayer1score;
        private float totalplayer2score;

        #endregion fields

        #region constructors

        public DisplayEndGameCommand(ABVScoreDetail _player1ScoreDetail, ABVScoreDetail _player2ScoreDetail, float totalplayer1score, float totalplayer2score, Guid winnerId, bool regularwin, bool surrender)
        {
            this.winnerId = winnerId;

            this._player1ScoreDetail = _player1ScoreDetail;
            this._player2ScoreDetail = _player2ScoreDetail;
            this.regularwin = regularwin;
            this.surrender = surrender;
            this.totalplayer1score = totalplayer1score;
            this.totalplayer2score = totalplayer2score;
        }

        #endregion constructors

        #region methods
        #endregion methods
        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                AnimalZoneManager.Instance.HideAll();

                MainGameScreenManager.Instance.ShowEndGameScreen(_player1ScoreDetail, _player2ScoreDetail, totalplayer1score, totalplayer2score, winnerId, regularwin, surrender)
                    .Done(()=>
                {
                    def.Resolve();
                });

                // Runs right after the screen is started, without waiting for its promise, so the
                // village view can update while the end-game screen is still showing.
                DorfManager.Instance.UpdateInfo(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }
    }
}
