using UnityEngine;

/// <summary>
/// The replay controls of the game screen; a replay steps on only while it is not paused.
/// </summary>
public class ReplayManager : zfMonoBehaviourSingleton<ReplayManager>
{
    /// <summary>The replay's control bar.</summary>
    public GameObject Controls;

    public bool Paused { get; private set; }

    public void ToggleControls(bool show)
    {
        Controls.SetActive(show);
    }

    public void Pause()
    {
        Paused = true;
    }
}
