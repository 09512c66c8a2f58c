using _DDNetSharedScripts.Helpers;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;

/// <summary>
/// The panel where the player asks for an online opponent: it joins or leaves the ranked queue;
/// the server pairs two queued players into a game and tells both.
/// </summary>
public class MatchmakingSelectManager : zfMonoBehaviourSingleton<MatchmakingSelectManager>
{
    /// <summary>
    /// Opens the panel. automatchmake: the end screen of a game found this way returns to the menu
    /// as soon as the ranking is shown.
    /// </summary>
    public virtual void Init(bool automatchmake)
    {
        MenuManager.Instance.AutoMatchMake = automatchmake;
        zfTransitionQueueManager.Instance.Play("EnterMatchmakingSelect");
    }

    /// <summary>
    /// Joins the ranked queue for one game; the new-game panel then shows the queue state the
    /// server has (a game may have been made at once).
    /// </summary>
    public void RankedClicked()
    {
        SoundManager.Instance.Play("Click");
        MessageManager.GameHub.JoinQueue(new JoinQueueSignal { GameRequestCount = 1 })
            .Done(reply => NetHelpers.CheckIfUserIsInRankedQueue(ddNetIdentityManager.Instance.GamePrefix));
    }

    /// <summary>
    /// Leaves the ranked queue.
    /// </summary>
    public void CancelRankedClicked()
    {
        SoundManager.Instance.Play("Click");
        MessageManager.GameHub.CancelMatchMaking(new CancelMatchMakingSignal { GamePrefix = ddNetIdentityManager.Instance.GamePrefix })
            .Done(reply => NewGameManager.Instance.ExitRankedClicked());
    }
}
