using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first screen: the product logo fades in; once it is in, the intro is loaded and a click
/// continues to the menu (ContinueClicked). A click while the logo still fades in skips the fade.
/// </summary>
public abstract class IntroManagerBase<G, P, S> : zfMonoBehaviourSingleton<IntroManagerBase<G, P, S>>
{
    /// <summary>
    /// Shows the menu behind the intro once the player continues.
    /// </summary>
    public GameObject MenuMask;

    /// <summary>
    /// Seconds the logo takes to fade in and out.
    /// </summary>
    public float TransitionTime = 1f;

    public CanvasGroup ProductLogo;

    public Image[] SideBarsImages = new Image[0];

    /// <summary>
    /// Runs instead of opening the main menu once the intro has ended, when set.
    /// </summary>
    public Action AfterStartAction;

    /// <summary>
    /// True once the intro is loaded and a click continues.
    /// </summary>
    public bool acceptcontinue;

    /// <summary>
    /// The logo's alpha; the fades tween it.
    /// </summary>
    public float logoalpha;

    protected virtual void Start()
    {
        logoalpha = 0f;
        ProductLogo.alpha = logoalpha;
    }

    protected virtual void Update()
    {
        if (acceptcontinue)
        {
            return;
        }
        logoalpha = TransitionTime > 0f ? Math.Min(1f, logoalpha + Time.deltaTime / TransitionTime) : 1f;
        ProductLogo.alpha = logoalpha;
        if (logoalpha >= 1f)
        {
            LoadComplete();
        }
    }

    /// <summary>
    /// The scene's continue button.
    /// </summary>
    public abstract void ContinueClicked();

    /// <summary>
    /// Called once when the intro is loaded.
    /// </summary>
    protected abstract void OnLoadComplete();

    /// <summary>
    /// A click before the intro is loaded: the logo is shown in full at once and the intro counts
    /// as loaded, so the next click continues.
    /// </summary>
    protected void Skipped()
    {
        logoalpha = 1f;
        ProductLogo.alpha = logoalpha;
        LoadComplete();
    }

    /// <summary>
    /// Ends the intro at once and continues (a push notification was opened while it ran).
    /// </summary>
    public void SkipAll()
    {
        Skipped();
        ContinueClicked();
    }

    private void LoadComplete()
    {
        if (acceptcontinue)
        {
            return;
        }
        acceptcontinue = true;
        OnLoadComplete();
    }
}
