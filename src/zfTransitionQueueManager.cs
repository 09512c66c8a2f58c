using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the named screen transitions (camera moves, loading screen, side bars …) one after
/// another: a transition asked for while another runs waits its turn. Each takes its Duration on
/// the frame clock, switches its objects on and off and then calls its callback.
/// </summary>
public class zfTransitionQueueManager : zfMonoBehaviourSingleton<zfTransitionQueueManager>
{
    /// <summary>A named transition as the scene sets it up.</summary>
    [Serializable]
    public class Transition
    {
        public string Name;
        public float Duration;
        /// <summary>Objects switched on when the transition ends.</summary>
        public GameObject[] Show = new GameObject[0];
        /// <summary>Objects switched off when the transition ends.</summary>
        public GameObject[] Hide = new GameObject[0];
    }

    public Transition[] Transitions = new Transition[0];

    /// <summary>Seconds a transition the scene does not list takes.</summary>
    public float DefaultDuration = 0.5f;

    /// <summary>The transition that played last (or is playing).</summary>
    public string Current { get; private set; }

    public bool IsPlaying { get; private set; }

    private readonly Queue<KeyValuePair<string, Action>> waiting = new Queue<KeyValuePair<string, Action>>();

    public void Play(string name, Action onComplete = null)
    {
        waiting.Enqueue(new KeyValuePair<string, Action>(name, onComplete));
        if (!IsPlaying)
        {
            PlayNext();
        }
    }

    private void PlayNext()
    {
        if (waiting.Count == 0)
        {
            IsPlaying = false;
            return;
        }
        IsPlaying = true;
        var next = waiting.Dequeue();
        Current = next.Key;
        var transition = Find(next.Key);
        Run.After(transition != null ? transition.Duration : DefaultDuration, () =>
        {
            if (transition != null)
            {
                foreach (var go in transition.Hide)
                {
                    if (go != null) go.SetActive(false);
                }
                foreach (var go in transition.Show)
                {
                    if (go != null) go.SetActive(true);
                }
            }
            try
            {
                if (next.Value != null)
                {
                    next.Value();
                }
            }
            finally
            {
                PlayNext();
            }
        });
    }

    private Transition Find(string name)
    {
        foreach (var transition in Transitions)
        {
            if (transition != null && transition.Name == name)
            {
                return transition;
            }
        }
        return null;
    }
}
