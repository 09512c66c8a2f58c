// Stand-in for the game's server: the game hub's statistics and ranking calls, answered from
// what the server keeps of each account (Records, and the ranking points of its ranked games).
using System;
using ddNet.BaseLogic.ddNetMessaging.Signals;

namespace GameServer
{
    public partial class GameHub
    {
        /// <summary>The statistics of the account the signal names, with its current ELO score.</summary>
        public StatisticsReplySignal Statistics(Caller caller, GuidSignal accountId, Guid requestId)
        {
            var account = KnownAccount(accountId.Guid);
            account.Statistics.CurrentELOScore = account.RankingPoints;
            return new StatisticsReplySignal { GameStatistics = account.Statistics };
        }

        /// <summary>The rank of the account the signal names ("Rank" and its number).</summary>
        public RankingReplySignal Ranking(Caller caller, GuidSignal accountId, Guid requestId)
        {
            var account = KnownAccount(accountId.Guid);
            return new RankingReplySignal { RankingInfo = new RankingInfo { MyRankName = "Rank" + RankOf(account.RankingPoints) } };
        }

        private Account KnownAccount(Guid accountId)
        {
            Account account;
            if (!state.Accounts.TryGetValue(accountId, out account))
            {
                throw new InvalidOperationException("no such account");
            }
            return account;
        }
    }
}
