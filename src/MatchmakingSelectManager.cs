/// <summary>
/// The panel where the player asks for an online opponent.
/// </summary>
public class MatchmakingSelectManager : zfMonoBehaviourSingleton<MatchmakingSelectManager>
{
    /// <summary>
    /// Opens the panel. automatchmake: once a game found this way ends, the next one is looked for
    /// by itself (the end screen then returns to the menu at once).
    /// </summary>
    public virtual void Init(bool automatchmake)
    {
        MenuManager.Instance.AutoMatchMake = automatchmake;
        zfTransitionQueueManager.Instance.Play("EnterMatchmakingSelect");
    }
}
