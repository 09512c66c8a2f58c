using System.Collections.Generic;

namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// The achievements hub's answer: the signed-in account's achievements.
    /// </summary>
    public class AchievementInfoSignal
    {
        public AchievementInfo AchievementInfo { get; set; }
    }

    /// <summary>
    /// An account's achievements: by game prefix (e.g. "abv"), by achievement name.
    /// </summary>
    public class AchievementInfo
    {
        public Dictionary<string, Dictionary<string, AchievementTuple>> TriggeredAchievements { get; set; } =
            new Dictionary<string, Dictionary<string, AchievementTuple>>();
    }

    /// <summary>
    /// One achievement of an account: whether it is unlocked.
    /// </summary>
    public class AchievementTuple
    {
        public bool Unlocked { get; set; }
    }
}
