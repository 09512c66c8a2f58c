/*
 * Fills the profile screen's statistics for the player in ID from the game hub. LoadStatistics
 * first clears the statistics manager and then requests the statistics. It writes each match count
 * and the ELO score into its Text field and seeds the manager with the same data. On failure it
 * shows an error block whose Ok button hides the block and calls ProfileClicked.
 */
using Assets.Scripts;
using Assets.Scripts.ABVHubs;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.Logic.ABV.Model;
using Newtonsoft.Json;
using Promises;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;

/// <summary>
/// Game-specific profile manager; the Text fields it writes, ID and ProfileClicked come from
/// ProfileManagerBase.
/// </summary>
public class ABVProfileManager : ProfileManagerBase
{
    public ABVProfileManager()
    {
    }

    protected override void LoadStatistics()
    {
        // Clearing first means the manager holds no old numbers while the request is outstanding
        // or after it fails.
        zfMonoBehaviourSingleton<StatisticsManager<Statistics>>.Instance.Clear();
        MessageManager.GameHub.Statistics(new ddNet.BaseLogic.ddNetMessaging.Signals.GuidSignal(this.ID))
        .Done(delegate (StatisticsReplySignal signal)
        {
            this.GamesLostText.text = signal.GameStatistics.LostMatches.ToString();
            this.GamesPlayedText.text = signal.GameStatistics.PlayedMatches.ToString();
            this.GamesWonText.text = signal.GameStatistics.WonMatches.ToString();
            this.FriendlyGamesLostText.text = signal.GameStatistics.LostFriendlyMatches.ToString();
            this.FriendlyGamesPlayedText.text = signal.GameStatistics.PlayedFriendlyMatches.ToString();
            this.FriendlyGamesWonText.text = signal.GameStatistics.WonFriendlyMatches.ToString();
            this.ELOText.text = signal.GameStatistics.CurrentELOScore.ToString();

            // The reply's statistics are cast to this game's Statistics type before they seed the
            // manager.
            zfMonoBehaviourSingleton<StatisticsManager<Statistics>>.Instance.Init((Statistics)signal.GameStatistics);
        })
        .Fail(delegate (StatisticsReplySignal reply)
                                                                                                                                    {
                                                                                                                                        // Pressing Ok hides this block and then calls
                                                                                                                                        // ProfileClicked from the base class.
                                                                                                                                        string unableToLoadStatisticsInformation = "An error occured";
                                                                                                                                        zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(unableToLoadStatisticsInformation, "Ok", delegate
                                                                                                                                        {
                                                                                                                                            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
                                                                                                                                            ProfileClicked();
                                                                                                                                        }, 0f, false);
                                                                                                                                    });
    }
}
