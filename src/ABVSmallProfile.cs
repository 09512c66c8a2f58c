/*
 * Fills a player's profile card from the game hub for the player whose guid is ID. GetRank shows
 * the one rank image whose index equals the number read from the ranking reply's rank name.
 * GetStatistics resets the shared statistics manager, then writes the ELO score and the won, lost
 * and played match counts into their text fields. A failed request of either kind raises the same
 * blocking message, whose Ok button hides it again.
 */
using System;
using ddNet.Logic.ABV.Model;

public class ABVSmallProfile : SmallProfileManager
{
    protected override void GetRank()
    {
        MessageManager.GameHub.Ranking(new ddNet.BaseLogic.ddNetMessaging.Signals.GuidSignal(ID))
            .Done(signal =>
                      {
                          // The rank number is everything after the first four characters of the
                          // rank name, so a name whose tail is "3" gives rank 3; a tail that isn't
                          // an integer makes Convert throw inside this callback.
                          var rank = Convert.ToInt32(signal.RankingInfo.MyRankName.Substring(4));
                          // Each image is switched by its own index, so a rank from 0 to Length -
                          // 1 leaves exactly that image on, and any other value hides them all.
                          for (var i = 0; i < RankImages.Length; i++)
                          {
                              RankImages[i].gameObject.SetActive(i == rank);
                          }
                      })
            .Fail(signal =>
                      {
                          const string message = "An error occured";
                          zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(message, "Ok",
                                                                                         () =>
                                                                                         zfMonoBehaviourSingleton
                                                                                             <LoadingBlockerManager>.
                                                                                             Instance.HideBlock());
                      });
    }

    protected override void GetStatistics()
    {
        // The reset happens before the request goes out, so it takes effect whether the reply
        // succeeds or fails; the four text fields below change only on success.
        zfMonoBehaviourSingleton<StatisticsManager<Statistics>>.Instance.Clear();
        MessageManager.GameHub.Statistics(new ddNet.BaseLogic.ddNetMessaging.Signals.GuidSignal(ID))
            .Done((signal) =>
                      {
                          ELOText.text = signal.GameStatistics.CurrentELOScore.ToString();
                          GamesWonText.text = signal.GameStatistics.WonMatches.ToString();
                          GamesLostText.text = signal.GameStatistics.LostMatches.ToString();
                          GamesPlayedText.text = signal.GameStatistics.PlayedMatches.ToString();
                      })
            .Fail(reply =>
                      {
                          const string message = "An error occured";
                          zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(message, "Ok",
                                                                                         () =>
                                                                                         zfMonoBehaviourSingleton
                                                                                             <LoadingBlockerManager>.
                                                                                             Instance.HideBlock());
                      });
    }
}
