/*
 * Controls for the tutorial menu. Init dims the tutorial image when the "Tutorial" pref is 1. The
 * three start methods share one sequence: play the click sound, stop the theme, start the game
 * music, then play the "ToLoadingScreen" transition with a callback that has MessageManager start
 * the tutorial at 0, 1 or 2. GotoWIKI opens the wiki page in the browser.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMenuManager : zfMonoBehaviourSingleton<TutorialMenuManager>
{
    public Image TutorialImage;

    public void Init()
    {
        if (PlayerPrefs.GetInt("Tutorial", 0) == 1)
        {
            // The three-argument Color keeps alpha at 1 and tints the image by half, so white
            // draws as mid grey.
            TutorialImage.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    public void StartTutorial()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        zfMonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
        zfMonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
        // The tutorial start is handed to the transition as its callback instead of being called
        // here, so it runs when the transition invokes it.
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen",
                                                                     () =>
                                                                     zfMonoBehaviourSingleton<MessageManager>.Instance
                                                                                                         .
                                                                                                         DisplayStartTutorial
                                                                                                         (0));
    }

    public void StartCheckpoint1()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        zfMonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
        zfMonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
        // Same sequence as StartTutorial, passing 1 instead of 0.
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen",
                                                                     () =>
                                                                     zfMonoBehaviourSingleton<MessageManager>.Instance
                                                                                                         .
                                                                                                         DisplayStartTutorial
                                                                                                         (1));
    }

    public void StartCheckpoint2()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        zfMonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
        zfMonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
        // Same sequence again, passing 2.
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen",
                                                                     () =>
                                                                     zfMonoBehaviourSingleton<MessageManager>.Instance
                                                                                                         .
                                                                                                         DisplayStartTutorial
                                                                                                         (2));
    }

    public void GotoWIKI()
    {
        // Application.OpenURL hands the address to the platform's default browser.
        Application.OpenURL("http://agricola.gamepedia.com/Agricola:_All_Creatures_Big_and_Small_Wiki");
    }
}
