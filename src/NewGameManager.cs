using ddNet.Logic.ABV.Model;
using UnityEngine;

/// <summary>
/// The new-game panel of the menu: its buttons start a game on this device, and it shows whether
/// the player waits in the ranked queue.
/// </summary>
public class NewGameManager : zfMonoBehaviourSingleton<NewGameManager>
{
    /// <summary>
    /// Shown while the player waits in the ranked queue.
    /// </summary>
    public GameObject RankedQueueState;

    /// <summary>
    /// Starts a local game against the computer.
    /// </summary>
    public virtual void LocalClicked()
    {
        zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.StartLocalGame(true);
    }

    /// <summary>
    /// Starts a local game of two players who take turns at this device.
    /// </summary>
    public virtual void CustomClicked()
    {
        zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.StartLocalGame(false);
    }

    /// <summary>
    /// The player is in the ranked queue (as the server says): the panel shows it.
    /// </summary>
    public void EnterRankedClicked()
    {
        RankedQueueState.SetActive(true);
    }

    /// <summary>
    /// The player is no longer in the ranked queue.
    /// </summary>
    public void ExitRankedClicked()
    {
        RankedQueueState.SetActive(false);
    }
}
