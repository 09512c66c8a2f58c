// Stand-in for the game's server: the achievements hub's calls, answered from the achievements
// the server has recorded for the account (Records).
using ddNet.BaseLogic.ddNetMessaging.Signals;

namespace GameServer
{
    public class AchievementsHub
    {
        /// <summary>The caller's achievements, of every game.</summary>
        public AchievementInfoSignal MyAchievementsForGame(Caller caller, EmptySignal signal)
        {
            var copy = new AchievementInfo();
            foreach (var game in caller.Account.Achievements.TriggeredAchievements)
            {
                copy.TriggeredAchievements[game.Key] = new System.Collections.Generic.Dictionary<string, AchievementTuple>(game.Value);
            }
            return new AchievementInfoSignal { AchievementInfo = copy };
        }
    }
}
