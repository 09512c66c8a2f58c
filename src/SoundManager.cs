using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's named sounds and its music. There is no audio device: each sound that would
/// be heard is recorded in Played and logged, and a sound counts as playing for SoundLength
/// seconds (a loop until it is stopped). With the sound option off nothing plays.
/// </summary>
public class SoundManager : zfMonoBehaviourSingleton<SoundManager>
{
    /// <summary>The name under which the in-game music plays.</summary>
    public const string GameMusic = "GameMusic";

    /// <summary>Sounds that loop until stopped (the menu theme and the game music).</summary>
    public string[] Loops = { "Theme", GameMusic };

    /// <summary>Seconds a sound that does not loop is heard.</summary>
    public float SoundLength = 1f;

    /// <summary>Every sound that was heard, oldest first.</summary>
    public readonly List<string> Played = new List<string>();

    // Name -> time its sound ends (float.MaxValue for a loop).
    private readonly Dictionary<string, float> playing = new Dictionary<string, float>();

    // Loops asked for while the sound option was off; they start when it is turned on.
    private readonly HashSet<string> wantedLoops = new HashSet<string>();

    /// <summary>The sound option, kept in PlayerPrefs ("Sound", on by default).</summary>
    public bool SoundOn
    {
        get { return PlayerPrefs.GetInt("Sound", 1) == 1; }
        set
        {
            PlayerPrefs.SetInt("Sound", value ? 1 : 0);
            PlayerPrefs.Save();
            if (!value)
            {
                foreach (var name in playing.Keys)
                {
                    if (IsLoop(name))
                    {
                        wantedLoops.Add(name);
                    }
                }
                playing.Clear();
            }
            else
            {
                foreach (var name in new List<string>(wantedLoops))
                {
                    Play(name);
                }
            }
        }
    }

    public void Play(string name)
    {
        if (IsLoop(name))
        {
            wantedLoops.Add(name);
        }
        if (!SoundOn)
        {
            return;
        }
        playing[name] = IsLoop(name) ? float.MaxValue : Time.time + SoundLength;
        Played.Add(name);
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
        wantedLoops.Remove(name);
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
