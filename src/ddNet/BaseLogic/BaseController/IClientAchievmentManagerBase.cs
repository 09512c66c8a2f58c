using System;

namespace ddNet.BaseLogic.BaseController
{
    /// <summary>
    /// The client's achievements: unlocks are queued by name and shown (and sent to the platform's
    /// service) when the queue is worked off.
    /// </summary>
    public interface IClientAchievmentManagerBase
    {
        /// <summary>
        /// Queues the achievement for the player unless it is unlocked already; with checkgame,
        /// only for a player of this device in an online game.
        /// </summary>
        void UnlockAchievement(Guid userid, string name, bool checkgame);

        /// <summary>Unlocks the queued achievements.</summary>
        void UnlockQueuedAchievements(bool shownotification, bool sendtoservice);
    }
}
