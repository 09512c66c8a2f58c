using System;
using System.Collections.Generic;
using System.Reflection;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using Assets.Scripts.Bridges;
using Assets.Scripts.Commands;
using Assets.Scripts.Commands.Displays;
using Assets.Scripts.Commands.Requests;
using Assets.Scripts.GameScreen;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.Logic.ABV.Model;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace _DDNetSharedScripts.MessageManagerNamespace
{
    /// <summary>
    /// The client's message manager: it runs the commands the game logic, the player and the server
    /// hand it, in three queues.
    /// <list type="bullet">
    /// <item>Displays (TryDisplay) run one at a time in the order they came; the next starts when
    /// the last one's promise settles. A command queued while another runs waits.</item>
    /// <item>Interactions (TryInteraction) are moves to show and apply; one runs only when the
    /// display queue is idle (nothing running, nothing waiting), otherwise it is held until it is.
    /// While it runs it holds the display queue, so the displays its move causes wait for it.</item>
    /// <item>Requests (TryRequest) are the player's own moves; they run one after another, apart
    /// from the display queue.</item>
    /// </list>
    /// A rejected or throwing command is logged and the queue goes on with the next.
    /// </summary>
    public abstract class ClientMessageManagerBase<G, P, S, TSelf> : zfMonoBehaviourSingleton<TSelf>
        where TSelf : MonoBehaviour
    {
        private readonly Queue<ICommand> displays = new Queue<ICommand>();
        private readonly Queue<ICommand> interactions = new Queue<ICommand>();
        private readonly Queue<ICommand> requests = new Queue<ICommand>();

        /// <summary>
        /// One queue's runner: Running marks the command that runs now (null while none runs);
        /// EmptyQueues drops it, so a dropped command that settles later is ignored. Pumping is set
        /// while the queue's loop runs, so a command that settles inside it does not start a second.
        /// </summary>
        private class Lane
        {
            public object Running;
            public bool Pumping;
        }

        private readonly Lane displayLane = new Lane();
        private readonly Lane requestLane = new Lane();

        /// <summary>
        /// The assembly the server's message types are read from (set by SRManager.SetConnection).
        /// </summary>
        public Assembly GameAssembly { get; set; }

        /// <summary>
        /// Sets up the game's own connection pieces (hub, prefix); runs when the manager starts.
        /// </summary>
        protected abstract void SetSpecificGameReferences();

        /// <summary>
        /// Registers the handlers of the server's messages; runs when the manager starts, after
        /// SetSpecificGameReferences.
        /// </summary>
        protected abstract void RegisterListeners();

        public abstract IGameHubBase GetGameHub();

        public abstract void DisplayEndGameBecauseOfDueTime(int winnerid, Guid gameid, bool priority);

        /// <summary>
        /// Start runs after every object of the scene is awake, so the connection and feed managers
        /// the two steps use exist by then.
        /// </summary>
        protected virtual void Start()
        {
            SetSpecificGameReferences();
            RegisterListeners();
        }

        /// <summary>
        /// Queues a display: it runs after every display queued before it.
        /// </summary>
        public void TryDisplay(ICommand command)
        {
            displays.Enqueue(command);
            RunDisplays();
        }

        /// <summary>
        /// Queues a move to show: it runs once the display queue is idle, after the moves held
        /// before it.
        /// </summary>
        public void TryInteraction(ICommand command)
        {
            interactions.Enqueue(command);
            RunDisplays();
        }

        /// <summary>
        /// Queues a request: it runs after the requests queued before it have settled.
        /// </summary>
        public void TryRequest(ICommand command)
        {
            requests.Enqueue(command);
            RunRequests();
        }

        /// <summary>
        /// Drops every waiting command and forgets the running ones, e.g. when the game screen is
        /// left; the next command queued runs at once.
        /// </summary>
        public void EmptyQueues()
        {
            displays.Clear();
            interactions.Clear();
            requests.Clear();
            displayLane.Running = null;
            requestLane.Running = null;
        }

        /// <summary>
        /// The game is ready: queues the display that swaps the menu for the game screen and starts
        /// the game.
        /// </summary>
        public void DisplayReadyToPlay(Guid gameId)
        {
            TryDisplay(new DisplayReadyToPlayCommand(gameId));
        }

        /// <summary>
        /// Leaves the open game for the menu (torunning false) or the running-games list (true).
        /// </summary>
        public void RequestBackToMenu(bool torunning = false)
        {
            MainGameScreenManager.Instance.EndGame(torunning);
        }

        /// <summary>
        /// Starts the app anew (e.g. after the connection broke): the scene is loaded again from the
        /// intro, and the queues are dropped.
        /// </summary>
        public void RestartApp()
        {
            EmptyQueues();
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Leaves the open game for another one of the player's games.
        /// </summary>
        public void RequestChangeGame(Guid gameId)
        {
            TryRequest(new RequestChangeGameCommand(gameId));
        }

        /// <summary>
        /// The player gives the game up. A local game applies it here, an online game once the
        /// server has ended it; the logic then shows the end of the game.
        /// </summary>
        public void RequestSurrenderAction(Guid playerId, Guid gameId)
        {
            var gameData = GameHolderBase<Game, Player, Statistics>.Instance.Games[gameId];
            if (gameData.IsLocal)
            {
                GameControllerBridge.Surrender(gameData.Data, playerId, MessageManager.Instance);
            }
            else
            {
                MessageManager.GameHub.Surrender(new GuidSignal(gameId)).Done(reply =>
                    GameControllerBridge.Surrender(gameData.Data, playerId, MessageManager.Instance));
            }
        }

        private void RunDisplays()
        {
            Pump(displayLane, () => displays.Count > 0 ? displays.Dequeue()
                : interactions.Count > 0 ? interactions.Dequeue() : null);
        }

        private void RunRequests()
        {
            Pump(requestLane, () => requests.Count > 0 ? requests.Dequeue() : null);
        }

        /// <summary>
        /// Runs the lane's commands one after another while none runs: next gives the command to
        /// run next, or null when none waits.
        /// </summary>
        private static void Pump(Lane lane, Func<ICommand> next)
        {
            if (lane.Pumping)
            {
                return;
            }
            lane.Pumping = true;
            try
            {
                ICommand command;
                while (lane.Running == null && (command = next()) != null)
                {
                    var token = new object();
                    lane.Running = token;
                    Execute(command, () =>
                    {
                        if (lane.Running == token)
                        {
                            lane.Running = null;
                            Pump(lane, next);
                        }
                    });
                }
            }
            finally
            {
                lane.Pumping = false;
            }
        }

        /// <summary>
        /// Runs one command and calls settled once its promise settles (at once when Execute
        /// throws). A command that settles inside Execute calls settled before this returns; the
        /// loop in Pump then goes on without nesting.
        /// </summary>
        private static void Execute(ICommand command, Action settled)
        {
            try
            {
                command.Execute()
                    .Fail(error =>
                    {
                        Debug.LogError(command.GetType().Name + " failed" + (error != null ? ": " + error : "."));
                    })
                    .Always(settled);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                settled();
            }
        }
    }
}
