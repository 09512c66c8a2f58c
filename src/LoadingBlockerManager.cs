using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The blocker laid over the screen while something loads: a message and, where the caller gives
/// one, a button (shown after a delay) that runs the caller's action. The blocker is this
/// manager's object, hidden while nothing blocks.
/// </summary>
public class LoadingBlockerManager : zfMonoBehaviourSingleton<LoadingBlockerManager>
{
    public Text MessageText;
    public Button Button;

    private Action buttonAction;
    private Run buttonTimer;
    private bool sticky;
    private bool blocked;

    protected override void Awake()
    {
        base.Awake();
        if ((object)Instance != this)
        {
            return;
        }
        Button.onClick.AddListener(ButtonClicked);
        if (!blocked)
        {
            gameObject.SetActive(false);
        }
    }

    /// <param name="message">The text on the blocker.</param>
    /// <param name="buttonText">The button's text; no button without text or action.</param>
    /// <param name="action">Runs when the button is pressed.</param>
    /// <param name="buttonDelay">Seconds before the button shows.</param>
    /// <param name="sticky">The blocker stays until its button is pressed or UnBlockForce: HideBlock and other blocks leave it.</param>
    public void ShowBlock(string message, string buttonText = null, Action action = null, float buttonDelay = 0f, bool sticky = false)
    {
        if (blocked && this.sticky)
        {
            return;
        }
        blocked = true;
        this.sticky = sticky;
        buttonAction = action;
        StopDelay();
        MessageText.text = message;
        gameObject.SetActive(true);
        bool hasButton = buttonText != null || action != null;
        Button.GetComponentInChildren<Text>(true).text = buttonText ?? string.Empty;
        Button.gameObject.SetActive(hasButton && buttonDelay <= 0f);
        if (hasButton && buttonDelay > 0f)
        {
            buttonTimer = Run.After(buttonDelay, () =>
            {
                buttonTimer = null;
                if (this != null && blocked)
                {
                    Button.gameObject.SetActive(true);
                }
            });
        }
    }

    /// <summary>Takes the blocker away unless it is sticky.</summary>
    public void HideBlock()
    {
        if (sticky)
        {
            return;
        }
        UnBlockForce();
    }

    /// <summary>Takes the blocker away, sticky or not.</summary>
    public void UnBlockForce()
    {
        blocked = false;
        sticky = false;
        buttonAction = null;
        StopDelay();
        gameObject.SetActive(false);
    }

    public void ButtonClicked()
    {
        var action = buttonAction;
        if (sticky)
        {
            // The button is the way out of a sticky blocker.
            UnBlockForce();
        }
        if (action != null)
        {
            action();
        }
    }

    private void StopDelay()
    {
        if (buttonTimer != null)
        {
            buttonTimer.Abort();
            buttonTimer = null;
        }
    }
}
