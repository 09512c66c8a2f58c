using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short notifications at the edge of the screen (an achievement unlocked, ...): one at a time, each
/// for ShowSeconds, the next when it has gone. Clicking a notification runs its action and takes
/// it away.
/// </summary>
public class NotificationsManager : zfMonoBehaviourSingleton<NotificationsManager>
{
    /// <summary>The notification's panel; shown while a notification is up.</summary>
    public GameObject Panel;

    public Text Text;

    public float ShowSeconds = 3f;

    private readonly Queue<KeyValuePair<string, Action>> waiting = new Queue<KeyValuePair<string, Action>>();
    private Action current;
    private float shownFor;
    private bool showing;

    /// <summary>Shows the text once the notifications before it have gone; onClick may be null.</summary>
    public void NewNotification(string text, Action onClick)
    {
        waiting.Enqueue(new KeyValuePair<string, Action>(text, onClick));
        if (!showing)
        {
            ShowNext();
        }
    }

    /// <summary>The notification's button.</summary>
    public void NotificationClicked()
    {
        var action = current;
        ShowNext();
        if (action != null)
        {
            action();
        }
    }

    private void Update()
    {
        if (!showing)
        {
            return;
        }
        shownFor += Time.deltaTime;
        if (shownFor >= ShowSeconds)
        {
            ShowNext();
        }
    }

    private void ShowNext()
    {
        if (waiting.Count == 0)
        {
            showing = false;
            current = null;
            Panel.SetActive(false);
            return;
        }
        var next = waiting.Dequeue();
        showing = true;
        shownFor = 0f;
        current = next.Value;
        Text.text = next.Key;
        Panel.SetActive(true);
    }
}
