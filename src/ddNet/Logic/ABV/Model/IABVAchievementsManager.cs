using System;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// Receives the achievements a player reached in a game of this title; the rules report them
    /// when a game ends (GameLogicController.ReportAchievements). The client queues them for
    /// showing, the server keeps them for the account.
    /// </summary>
    public interface IABVAchievementsManager
    {
        /// <summary>Played a game to its end.</summary>
        void UnlockNoob(Guid userid);

        /// <summary>Won a ranked game.</summary>
        void UnlockELOquent(Guid userid);

        /// <summary>Scored at least 20 points in a game.</summary>
        void UnlockPeasant(Guid userid);

        /// <summary>Scored at least 30 points in a game.</summary>
        void UnlockFarmer(Guid userid);

        /// <summary>Scored at least 40 points in a game.</summary>
        void UnlockLandOwner(Guid userid);

        /// <summary>Scored at least 50 points in a game.</summary>
        void UnlockAgricola(Guid userid);

        /// <summary>Ended a game with the pigs' bonus.</summary>
        void UnlockTruffleFarmer(Guid userid);

        /// <summary>Ended a game with the horses' bonus.</summary>
        void UnlockHorseTrader(Guid userid);

        /// <summary>Ended a game with the cows' bonus.</summary>
        void UnlockDairyFarmer(Guid userid);

        /// <summary>Ended a game with the sheep's bonus.</summary>
        void UnlockSheepherder(Guid userid);

        /// <summary>Collected at least 25 wood in a game.</summary>
        void UnlockWoodCutter(Guid userid);

        /// <summary>Collected at least 15 stone in a game.</summary>
        void UnlockMason(Guid userid);

        /// <summary>Collected at least 6 reed in a game.</summary>
        void UnlockReedWeaver(Guid userid);

        /// <summary>Built at least 3 special buildings in a game.</summary>
        void UnlockBuilder(Guid userid);
    }
}
