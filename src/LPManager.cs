/*
 * A singleton component that routes incoming stream messages to handlers registered for their
 * exact runtime type, and forwards login and logout to the connection manager and profile store.
 * Handlers for each type are combined into one delegate in a single dictionary. HandleMessage
 * wraps the message in FeedMessageArgs and invokes that delegate. OnDisable clears every handler
 * but keeps the type keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _GarvoVoLibs;
using Promises;
using UnityEngine;

public class LPManager : zfMonoBehaviourSingleton<LPManager>
{
    private bool isPolling;
    public int CurrentBundleVersion;
    public int CurrentddNetVersion;
    private bool wrongVersion;
    public Guid CurrentGameID;
    private bool sending;
    private bool loadtest;
    private DateTime lastSent;
    /// <summary>
    /// Keyed by exact runtime type, so a message whose type only derives from a registered type
    /// finds no entry and is just logged.
    /// </summary>
    private readonly Dictionary<Type, EventHandler<FeedMessageArgs>> listeners = new Dictionary<Type, EventHandler<FeedMessageArgs>>();
    public bool CurrentGameIsLocal = true;

    protected override void Awake()
    {
        Db.Log("LPManager awake start. CurrentBundleversion: " + CurrentBundleVersion);
        base.Awake();
        try
        {
            double bundleVersion = Convert.ToDouble(CurrentBundleVersion);
            int garvoVoVersion = Convert.ToInt32(CurrentddNetVersion);
        }
        catch (Exception)
        {
            // Whichever button the player presses quits the application; the exception is still
            // rethrown, so Awake stops before its closing log line.
            YesNoActionPanelManager.Instance.Init(
                "Bundle or garvovo version not set",
                () =>
                {
                    Application.Quit();
                },
                () =>
                {
                    Application.Quit();
                },
                true, false, false, false);
            throw;
        }
        Db.Log("LPManager awake End. CurrentBundleversion: " + CurrentBundleVersion + " currentddnetversion: " + CurrentddNetVersion);
    }

    public void HandleMessage(object concreteStreamMessage, bool priority = false)
    {
        if (listeners.ContainsKey(concreteStreamMessage.GetType()))
        {
            // A handler can be null here after OnDisable cleared it, so the null-conditional
            // invoke skips it silently instead of taking the logging branch.
            listeners[concreteStreamMessage.GetType()]?.Invoke(this, new FeedMessageArgs { Message = concreteStreamMessage, Priority = priority });
        }
        else
        {
            Db.Log("Message type: " + concreteStreamMessage.GetType() + " received but no listeners registered.");
        }
    }

    public void Logout()
    {
        SRManager._.Logout();
        ProfileRepo._.Logout();
    }

    /// <summary>
    /// The promise comes from SRManager.Connect, which rejects it at once while a forced close
    /// holds the connection lock.
    /// </summary>
    public Promise<string> Login()
    {
        return SRManager._.Connect();
    }

    public void OnDisable()
    {
        // The keys are copied to a list first, because assigning into the dictionary while
        // enumerating its Keys collection would invalidate the enumerator.
        var keys = listeners.Keys.ToList();
        foreach (var key in keys)
        {
            // The key is kept with a null value, so a later AddListener takes the += branch;
            // combining null with a handler yields just that handler, so registering again still
            // works.
            listeners[key] = null;
        }
    }

    public void AddListener(Type listento, EventHandler<FeedMessageArgs> handler)
    {
        if (!listeners.ContainsKey(listento))
        {
            listeners[listento] = handler;
        }
        else
        {
            listeners[listento] += handler;
        }
    }

    public class FeedMessageArgs : EventArgs
    {
        public object Message { get; set; }

        public bool Priority { get; set; }
    }
}
