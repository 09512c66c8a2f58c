/*
 * A singleton component that owns the one SignalR connection and its hubs. Awake creates the
 * message feed, social, achievements, matchmaking and IAP hubs and publishes four of them through
 * the static Net class. SetConnection must then run with the game's hub: it adds that hub, builds
 * the connection, installs the header authenticator and wires the connection events. Connect opens
 * the connection and returns a promise that OnConnected resolves or OnClosed rejects through the
 * shared connectionDeferred. ForceClose sets connectionLock while it closes, which makes Connect
 * refuse and keeps OnClosed from showing its restart dialog.
 */
using System.Linq;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using BestHTTP.SignalR;
using BestHTTP.SignalR.Authentication;
using BestHTTP.SignalR.Hubs;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using Promises;
using I2.Loc;
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime;
using BestHTTP.SignalR.JsonEncoders;
using _GarvoVoLibs;
using _DDNetSharedScripts.Helpers;
using BestHTTP;
using Assets._GarvoVoLibs.Net;

public class SRManager:zfMonoBehaviourSingleton<SRManager>
{
    /// <summary>
    /// Awake adds the five shared hubs here, and SetConnection appends the game hub just before
    /// building the connection from this list.
    /// </summary>
    private List<Hub> hubs=new List<Hub>();

    private Uri uri
    {
        get
        {
            // Built fresh on each read by plain string concatenation, so the base URL must end
            // with a slash; a base ending in /api/ yields /api/signalr.
            return new Uri(WebServiceHelper._.BaseUrl+ "signalr");
        }
    }
        
    Connection signalRConnection;
    garvoVoMessageFeedHub msgFeedHub;
    garvoVoSocialHub socialHub;
    garvoVoAchievementsHub achievementsHub;
    garvoVoMatchMakingHub matchMakingHub;
    garvoVoIAPHub IAPHub;

    public bool ShowDebugGui = false;

    public int HubCallTimeout;
    public int HubCallRetries;
    public int HubCallRetryWaitTime;
    public string ConnectionId { get; private set; }

    public Guid SessionID
    {
        get { return msgFeedHub.SessionId; }
    }

    /// <summary>
    /// Connect creates this only when it is missing, so repeated calls before the connection
    /// settles hand out promises on the same deferred; OnClosed rejects it and clears it.
    /// </summary>
    private Deferred<string> connectionDeferred;

    private string signalRLabelText = String.Empty;

    /// <summary>
    /// Pumps the feed hub and the hub runner once per frame from Unity's main loop.
    /// </summary>
    void Update()
    {
        msgFeedHub.Update();
        garvoVoSignalRHubRunner.Update();

    }
        
    /// <summary>
    /// Tries to establish the connection. The returned promise is rejected if the connection is locked.
    /// </summary>
    public Promise<string> Connect()
    {
        // While ForceClose is closing the connection, an open request gets an already rejected
        // promise instead of reopening.
        if (connectionLock)
        {
            var def=new Deferred<string>();
            def.Reject("unable to open connection because it is locked");
            return def.Promise();
        }

        if (this.connectionDeferred == null)
        {
            connectionDeferred = new Deferred<string>();
        }
        
        // Requires SetConnection to have created the connection first.
        signalRConnection.Open();
        
        return this.connectionDeferred.Promise();
    }

    bool connectionLock = false;
    public void ForceClose()
    {
        // The lock is held only for the length of this method: it blocks Connect and stops
        // OnClosed's dialog if that event fires during Close.
        connectionLock = true;
        if (signalRConnection != null)
        {
            // Close errors are logged and swallowed, so the line below always releases the lock.
            try
            {
                signalRConnection.Close();
                garvoVoSignalRHubRunner.ForceCloseConnection();

            }
            catch (Exception e)
            {
                Db.LogException("SRManager, ForceClose error", e);
            }
        } 
        connectionLock = false;
    }  

    public ConnectionStates ConnectionStates
    {
        // Requires SetConnection to have run; IsOnline is the check that tolerates a missing
        // connection.
        get { return signalRConnection.State; }
    }

    public bool IsOnline
    {
        get
        {
            return (signalRConnection!=null && signalRConnection.State == ConnectionStates.Connected);
        }
    } 

    protected override void Awake()
    {
        base.Awake();
        BestHTTP.HTTPManager.UseAlternateSSLDefaultValue = true;

        this.msgFeedHub = new garvoVoMessageFeedHub();
        this.socialHub = new garvoVoSocialHub();
        this.achievementsHub = new garvoVoAchievementsHub();
        this.matchMakingHub = new garvoVoMatchMakingHub();
        this.IAPHub = new garvoVoIAPHub();

        hubs.Add(msgFeedHub);
        hubs.Add(socialHub);
        hubs.Add(achievementsHub);
        hubs.Add(matchMakingHub);
        hubs.Add(IAPHub);

        // The message feed hub is not published; other code reaches it only through SessionID and
        // this class.
        Assets._GarvoVoLibs.Net.Net.Social = socialHub;
        Assets._GarvoVoLibs.Net.Net.Achievements = achievementsHub;
        Assets._GarvoVoLibs.Net.Net.MatchMaking = matchMakingHub;
        Assets._GarvoVoLibs.Net.Net.IAP = IAPHub;
    }

    /// <summary>
    /// Call once after Awake and before Connect. It passes the game assembly and prefix to the
    /// message manager and feed hub. The connection is then built from the hub list, and handlers
    /// installed here drive connectivity colours, the shared promise and queue recovery.
    /// </summary>
    public void SetConnection<T>(Assembly gameAssembly, string gamePrefix, T gamehub) where T : Hub, IGameHubBase
    {
        MessageManager._.GameAssembly = gameAssembly;
        Net.GameBase = gamehub;
        msgFeedHub.SetAssemblys(gameAssembly, gamePrefix);



        this.hubs.Add(gamehub);
        // The connection receives a snapshot array of the hubs, so hubs added to the list
        // afterwards are not part of it.
        this.signalRConnection = new Connection(uri, hubs.ToArray());
        this.signalRConnection.ReconnectDelay = TimeSpan.FromSeconds(3);

        signalRConnection.JsonEncoder = new JsonNetSREncoder();
        signalRConnection.AuthenticationProvider = new HeaderAuthenticator();
        // A failed token fetch logs the reason and goes through ForceClose, so the lock suppresses
        // the network error dialog if the close is reported during it.
        signalRConnection.AuthenticationProvider.OnAuthenticationFailed += (provider, reason) =>
        {
            Db.LogError("SignalR Authentication failed: " + reason);
            ForceClose();
        };

        signalRConnection.OnConnected += con =>
        {
            // A connection with an empty identity id is treated as not logged in: the identity is
            // logged out and the pending Connect promise is rejected, skipping all setup below.
            if(zfMonoBehaviourSingleton<ddNetIdentityManager>.@_.ddNetId==Guid.Empty)
            {
                ddNetIdentityManager.Instance.Logout();
                connectionDeferred.Reject();
                return;
            }

            Db.Log("signalRConnection.OnConnected. Transport: " + con.Transport.Name);
            // No promise waits when the debug GUI's connect opened the connection without Connect.
            this.connectionDeferred?.Resolve();
            TopPanelManager._.SetConnectivity(Color.green);
            ConnectionId = con.NegotiationResult.ConnectionId;
            signalRLabelText = ConnectionId + " transport: " + con.Transport.Name;

            // Sends an empty id list to the feed hub after connecting; the reconnect handler
            // repeats the same call.
            msgFeedHub.SignalRConnection(new List<Guid>());

            NetHelpers.CheckForChatMessages();
            // If the server still has this user in a ranked queue, the old entry is cancelled
            // first, and once that completes the same number of games is queued again. A stored
            // request for 2 games is cancelled and rejoined with GameRequestCount 2; a count of 0
            // only cancels.
            NetHelpers.CheckIfUserIsInRankedQueue(gamePrefix).Done(signal =>
            {
                MessageManager.GameHub.CancelMatchMaking(new CancelMatchMakingSignal
                {
                    GamePrefix = zfMonoBehaviourSingleton<ddNetIdentityManager>.@_.GamePrefix
                })
                    .Done(emptySignal =>
                    {
                        if (signal.MatchMakingQueueRequest.RequestedGamesCount > 0)
                        {
                            MessageManager.GameHub.JoinQueue(
                                new JoinQueueSignal()
                                {
                                    GameRequestCount = signal.MatchMakingQueueRequest.RequestedGamesCount
                                });
                        }
                    });
            });
            
            NetHelpers.CheckForOpenGamesWhereItIsMyTurn();

            // Starts the periodic online report for this game prefix; it is stopped on close, on
            // error and before a reconnect replaces it.
            reportOnlineTask = NetHelpers.CreateReportOnlineTask(gamePrefix);
        };

        // A reconnect repeats the connection id and feed bookkeeping but skips the identity check,
        // the promise and the chat, queue and turn checks, and replaces the online report task.
        signalRConnection.OnReconnected += con =>
        {
            TopPanelManager._.SetConnectivity(Color.green);
            ConnectionId = con.NegotiationResult.ConnectionId;
            signalRLabelText = ConnectionId + " transport: " + con.Transport.Name;

            msgFeedHub.SignalRConnection(new List<Guid>());

            this.StopReportOnlineTask();
            reportOnlineTask = NetHelpers.CreateReportOnlineTask(gamePrefix);
        };

        signalRConnection.OnClosed += (con) =>
        {
            Db.Log("signalRConnection.OnClosed");
            this.StopReportOnlineTask();
            // Closing tears down the hub runner, greys the indicator and leaves ranked mode before
            // the pending promise is settled.
            garvoVoSignalRHubRunner.ForceCloseConnection();
            TopPanelManager._.SetConnectivity(Color.gray);
            NewGameManager._.ExitRankedClicked();

            if (this.connectionDeferred != null)
            {
                // Clearing the deferred after rejecting it makes the next Connect create a fresh
                // one instead of returning an already rejected promise.
                this.connectionDeferred.Reject("Connection closed");
                this.connectionDeferred = null;
            }

            // The restart dialog appears only when the lock is not held and the current game is
            // not local; any existing blocker is force-removed first so the dialog can show.
            if (!this.connectionLock && zfMonoBehaviourSingleton<LPManager>._.CurrentGameIsLocal == false)
            {
                LoadingBlockerManager._.UnBlockForce();
                LoadingBlockerManager._.ShowBlock(ScriptLocalization.Get("garvoVoNetworkError"),
                    ScriptLocalization.Get("ok"), () =>
                    {
                        MessageManager._.RestartApp();
                    },1,true);
            }
        };

        // An error only stops the online report and turns the indicator red; closing and
        // reconnecting are left to the other connection events.
        signalRConnection.OnError += (conn, err) =>
        {
             this.StopReportOnlineTask();
             TopPanelManager._.SetConnectivity(Color.red);
        };
        

        signalRConnection.OnReconnecting += con =>
        {
            TopPanelManager._.SetConnectivity(Color.yellow);
            // Reconnecting with an invalid bearer token is abandoned by closing the connection
            // instead.
            if (!zfMonoBehaviourSingleton<ddNetIdentityManager>.@_.CheckCurrentBearerTokenValid())
            {
                Db.LogWarning("signalRConnection.OnReconnecting: close connection because the accesstoken is not valid.");
                signalRConnection.Close();
            }
        };

        signalRConnection.OnNonHubMessage += (con, data) =>
        {
            Db.LogWarning("signalRConnection.OnNonHubMessage: " + data.ToString());
        };

        signalRConnection.RequestPreparator = (con, req, type) =>
        {
            // Every request the connection prepares gets a 45-second timeout.
            req.Timeout = TimeSpan.FromSeconds(45);
        };
    }

    private Run reportOnlineTask;
    /// <summary>
    /// Any exception from Abort is swallowed, so the event handlers that call this keep running.
    /// </summary>
    private void StopReportOnlineTask()
    {
        try
        {
            if (reportOnlineTask != null)
            {
                this.reportOnlineTask.Abort();
                this.reportOnlineTask = null;
            }
        }
        catch
        {
            //do nothing
        }
    }

        
    /// <summary>
    /// Debug overlay. Its connect button calls Open directly and bypasses Connect, so the lock is
    /// not checked and no deferred is created.
    /// </summary>
    void OnGUI()
    {
        if (this.ShowDebugGui && signalRConnection != null)
        {
            GUI.Label(new Rect(0, 125, 600, 20), this.signalRConnection.State + ": " + signalRLabelText);

            if (GUI.Button(new Rect(0, 0, 100, 20), "connect"))
            {

                signalRConnection.Open();
            }

            if (GUI.Button(new Rect(0, 25, 100, 20), "ForceClose"))
            {
                ForceClose();
            }

            if (GUI.Button(new Rect(0, 50, 100, 20), "SignalrConnection"))
            {
                msgFeedHub.SignalRConnection(new List<Guid>());
            }

            if (GUI.Button(new Rect(0, 75, 100, 20), "SendChatMessage"))
            {
                msgFeedHub.SendChatMessage();
            }

            if (GUI.Button(new Rect(0, 150, 100, 20), "Report Bug"))
            {
                ReportBugManager._.ShowWithoutPromise();
            }
        }
    }

    /// <summary>
    /// Disabling closes through ForceClose, so the lock suppresses the error dialog if the close is
    /// reported during it.
    /// </summary>
    void OnDisable()
    {
        this.ForceClose();
    }

    public void Logout()
    {
        this.ForceClose();
    }
}

/// <summary>
/// Supplies the bearer Authorization header. StartAuthentication fetches a token and reports
/// success or failure through the events, and PrepareRequest writes the stored header value onto
/// each request.
/// </summary>
public class HeaderAuthenticator : IAuthenticationProvider
{
    public string  at { get;  set; }

    public bool IsPreAuthRequired
    {
        get { return true; }
    }

    public event OnAuthenticationSuccededDelegate OnAuthenticationSucceded;

    public event OnAuthenticationFailedDelegate OnAuthenticationFailed;

    public void StartAuthentication()
    {
        UnityEngine.Debug.Log("Start Authentication");

        ddNetIdentityManager._.RegisterOrLogin().Done(token =>
            {
                // Stored with its "bearer " prefix, so PrepareRequest can send the value as it is.
                at = "bearer " + token;

                OnAuthenticationSucceded(this);
            }).Fail(delegate (string error) {
                OnAuthenticationFailed(this, error);
            });

    }


    public void PrepareRequest(BestHTTP.HTTPRequest request, RequestTypes type)
    {
        request.SetHeader("Authorization",at);
    }
}
