using UnityEngine;

/// <summary>
/// The replay controls of the game screen. A replay steps on only while its game is open, so
/// leaving the game (which pauses) stops it; pausing hides its controls.
/// </summary>
public class ReplayManager : zfMonoBehaviourSingleton<ReplayManager>
{
    /// <summary>The replay's control bar.</summary>
    public GameObject Controls;

    public void ToggleControls(bool show)
    {
        Controls.SetActive(show);
    }

    public void Pause()
    {
        Controls.SetActive(false);
    }
}
