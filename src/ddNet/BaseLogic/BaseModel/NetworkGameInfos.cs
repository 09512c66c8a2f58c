using System.Collections.Generic;
using ddNet.BaseLogic.Mechanics.ELO_Rating;

namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// What the server adds to an online game; a local game carries an empty one.
    /// </summary>
    public class NetworkGameInfos
    {
        /// <summary>
        /// The ranking result of each player once an online game has ended; null before.
        /// </summary>
        public List<ELOMatchResult> EloMatchResults { get; set; }
    }
}
