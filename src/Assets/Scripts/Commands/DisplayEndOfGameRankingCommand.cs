/*
 * Pushes a list of ELO match results into the end-of-game screen when that screen exists, then
 * resolves; any exception from the update rejects the promise instead.
 */
using System;
using System.Collections.Generic;
using Promises;
using ddNet.BaseLogic.Mechanics.ELO_Rating;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands
{
    public class DisplayEndOfGameRankingCommand : ICommand
    {
        private List<ELOMatchResult> eloRanks;

        private Guid gameId;
        private Guid playerId;

        /// <summary>
        /// Leaves eloRanks null, so executing a command built this way passes null to
        /// UpdateRanking.
        /// </summary>
        public DisplayEndOfGameRankingCommand(Guid playerId)
        {
            this.playerId = playerId;
        }

        public DisplayEndOfGameRankingCommand(List<ELOMatchResult> eloRanks, Guid gameId)
        {
            this.eloRanks = eloRanks;
            this.gameId = gameId;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                // With no end screen instance the command resolves without doing anything.
                if (EndGameScreenManager._ != null)
                {
                    EndGameScreenManager.Instance.UpdateRanking(this.eloRanks);
                }
                    
                def.Resolve();
            }
            catch(Exception e)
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
