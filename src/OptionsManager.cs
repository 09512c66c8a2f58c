using System;
using UnityEngine;

/// <summary>
/// The game speed: how fast the game's animations and waits run. A game may force a speed level
/// (the tutorial runs at normal speed, quick timed games at the fastest); level -1 goes back to
/// the player's own choice, kept in PlayerPrefs ("GameSpeed").
/// </summary>
public class OptionsManager : zfMonoBehaviourSingleton<OptionsManager>
{
    /// <summary>Time scale of each speed level, from normal to fastest.</summary>
    public float[] SpeedScales = { 1f, 1.5f, 2f, 3f };

    /// <param name="level">A level of SpeedScales, or -1 for the player's choice.</param>
    public void SetSpeed(int level)
    {
        if (level < 0)
        {
            level = PlayerPrefs.GetInt("GameSpeed", 0);
        }
        Time.timeScale = SpeedScales[Math.Max(0, Math.Min(level, SpeedScales.Length - 1))];
    }
}
