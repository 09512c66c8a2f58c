using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.BaseLogic.BaseModel;
using I2.Loc;
using Promises;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The overlays laid over the game screen for a moment: the players at the start, whose turn it
/// is, the round and the phase. Each shows for Duration seconds and its promise resolves when it
/// has gone; one asked for while another shows comes after it. The overlay is this manager's
/// object, hidden between animations.
/// </summary>
public class GameOverlaysManager : zfMonoBehaviourSingleton<GameOverlaysManager>
{
    public Text Title;
    public RawImage Image;

    /// <summary>Seconds an overlay shows.</summary>
    public float Duration = 1.5f;

    private Promise last;

    protected override void Awake()
    {
        base.Awake();
        if ((object)Instance == this && last == null)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>The players in their order of play.</summary>
    public Promise DoStartAnimation(List<IBasePlayerBase> players)
    {
        return Show(string.Join(" - ", players.Select(p => p.Name).ToArray()), null);
    }

    /// <summary>The player whose turn begins, with the player's picture.</summary>
    public Promise DoTurnAnimation(string name, Texture picture)
    {
        return Show(name, picture);
    }

    /// <summary>The round that begins ("Turn 3").</summary>
    public Promise DoRoundAnimation(string round)
    {
        return Show(ScriptLocalization.Get("Turn") + " " + round, null);
    }

    /// <summary>The phase that begins (its text is already translated).</summary>
    public Promise DoPhaseAnimation(string phase)
    {
        return Show(phase, null);
    }

    private Promise Show(string text, Texture picture)
    {
        var shown = new Deferred();
        Action show = () =>
        {
            Title.text = text;
            Image.texture = picture;
            Image.gameObject.SetActive(picture != null);
            gameObject.SetActive(true);
            Run.After(Duration, () =>
            {
                if (this != null && last == shown)
                {
                    gameObject.SetActive(false);
                }
                shown.Resolve();
            });
        };
        var before = last;
        last = shown;
        if (before == null || !before.IsPending)
        {
            show();
        }
        else
        {
            before.Always(show);
        }
        return shown.Promise();
    }
}
