using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's named sounds and its music. There is no audio device: each sound that would
/// be heard is logged, and a sound counts as playing for SoundLength seconds (a loop until it is
/// stopped). With the sound option off nothing plays.
/// </summary>
public class SoundManager : zfMonoBehaviourSingleton<SoundManager>
{
    /// <summary>The name under which the in-game music plays.</summary>
    public const string GameMusic = "GameMusic";

    /// <summary>Sounds that loop until stopped (the menu theme and the game music).</summary>
    public string[] Loops = { "Theme", GameMusic };

    /// <summary>Seconds a sound that does not loop is heard.</summary>
    public float SoundLength = 1f;

    // Name -> time its sound ends (float.MaxValue for a loop).
    private readonly Dictionary<string, float> playing = new Dictionary<string, float>();

    /// <summary>The sound option, kept in PlayerPrefs ("Sound", on by default).</summary>
    private bool SoundOn
    {
        get { return PlayerPrefs.GetInt("Sound", 1) == 1; }
    }

    public void Play(string name)
    {
        if (!SoundOn)
        {
            return;
        }
        playing[name] = IsLoop(name) ? float.MaxValue : Time.time + SoundLength;
        Debug.Log("Sound: " + name);
    }

    /// <summary>Plays the sound unless it is still playing, so the same sound is not layered.</summary>
    public void PlayIfDone(string name)
    {
        if (IsPlaying(name))
        {
            return;
        }
        Play(name);
    }

    public void Stop(string name)
    {
        playing.Remove(name);
    }

    public bool IsPlaying(string name)
    {
        float end;
        return playing.TryGetValue(name, out end) && Time.time < end;
    }

    public void StartPlayingGameMusic()
    {
        PlayIfDone(GameMusic);
    }

    public void StopPlayingGameMusic()
    {
        Stop(GameMusic);
    }

    private bool IsLoop(string name)
    {
        return System.Array.IndexOf(Loops, name) >= 0;
    }
}
