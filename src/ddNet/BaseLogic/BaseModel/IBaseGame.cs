using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// A game with its players keyed by id, the seats, the turn and its meta data.
    /// </summary>
    public interface IBaseGame<TGame, TPlayer, TStatistics> : IBaseGameBase
        where TGame : IBaseGame<TGame, TPlayer, TStatistics>
        where TPlayer : IBasePlayer<TPlayer, TStatistics>
        where TStatistics : IGameStatistics
    {
        Dictionary<Guid, TPlayer> Players { get; set; }

        Guid PlayerOneID { get; set; }

        Guid PlayerTwoID { get; set; }

        List<Guid> PlayerGuidsSorted { get; set; }

        Guid CurrentPlayer { get; set; }

        MetaGameInfos MetaGameInfos { get; set; }

        NetworkGameInfos NetworkGameInfos { get; set; }
    }
}
