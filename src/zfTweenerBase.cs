using System;
using UnityEngine;

/// <summary>
/// Named show/hide transitions of one object on the frame clock. A transition whose name starts
/// with "Exit" takes the object out (it ends switched off); any other ("Enter", "EnterTop" …)
/// switches it on and brings it in. Each runs over Duration, then calls its callback; a
/// transition started while another runs first ends that one (its callback included).
/// </summary>
public abstract class zfTweenerBase : MonoBehaviour
{
    /// <summary>Seconds a transition takes.</summary>
    public float Duration = 0.3f;

    // 0 = out, 1 = in.
    private float shown = -1f;
    private int serial;
    private bool running;
    private bool runningEnter;
    private Action runningCallback;

    private class Clock
    {
        public float Value;
    }

    /// <param name="name">The transition: "Exit…" takes the object out, anything else brings it in.</param>
    /// <param name="onComplete">Called when the transition has ended.</param>
    /// <param name="animated">False ends the transition at once.</param>
    public void StartTransition(string name, Action onComplete = null, bool animated = true)
    {
        if (running)
        {
            End(serial);
        }
        if (shown < 0f)
        {
            shown = gameObject.activeSelf ? 1f : 0f;
        }
        bool enter = !name.StartsWith("Exit", StringComparison.Ordinal);
        int id = ++serial;
        running = true;
        runningEnter = enter;
        runningCallback = onComplete;
        if (enter)
        {
            gameObject.SetActive(true);
        }
        float from = shown;
        float to = enter ? 1f : 0f;
        if (!animated || Duration <= 0f || from == to)
        {
            End(id);
            return;
        }
        var clock = new Clock();
        Go.to(clock, Duration, new GoTweenConfig().floatProp("Value", 1f)
            .onUpdate(t =>
            {
                if (id == serial && this != null)
                {
                    shown = Mathf.Lerp(from, to, clock.Value);
                    Apply(shown);
                }
            })
            .onComplete(t => End(id)));
    }

    private void End(int id)
    {
        if (id != serial || !running || this == null)
        {
            return;
        }
        running = false;
        shown = runningEnter ? 1f : 0f;
        Apply(shown);
        if (!runningEnter)
        {
            gameObject.SetActive(false);
        }
        var callback = runningCallback;
        runningCallback = null;
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>Shows the object at the given amount in (0 = out, 1 = in).</summary>
    protected abstract void Apply(float amount);
}
