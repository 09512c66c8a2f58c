using ddNet.BaseLogic.BaseModel;

namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// The game hub's answer to Statistics: the account's statistics, of the title's own type
    /// (it travels with its type name).
    /// </summary>
    public class StatisticsReplySignal
    {
        public GameStatistics GameStatistics { get; set; }
    }
}
