using System;
using System.Collections.Generic;
using ddNet.BaseLogic.Mechanics.ELO_Rating;

namespace ddNet.BaseLogic.ddNetMessaging
{
    /// <summary>
    /// Feed message: an online game has ended and been ranked; one result per player.
    /// </summary>
    public class EndOfGameRankingMessage
    {
        public Guid GameId { get; set; }

        public List<ELOMatchResult> EloMatchResults { get; set; }
    }
}
