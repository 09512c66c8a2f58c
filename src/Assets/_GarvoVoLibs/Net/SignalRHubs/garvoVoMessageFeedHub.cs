namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using BestHTTP.SignalR.Hubs;
    using BestHTTP.SignalR.Messages;
    using ddNet.BaseLogic.ddNetMessaging.Signals;
    using Newtonsoft.Json.Linq;
    using Promises;
    using Db = global::_GarvoVoLibs.Db;

    /// <summary>
    /// The server's message feed: the messages the server pushes to the player (the other
    /// player's moves, ...). Each is read as the type it names, from the game's assembly for the
    /// game's prefix and from the shared assembly for messages without prefix, and handed to
    /// LPManager.HandleMessage on the next Update, in the order they came.
    /// </summary>
    public class garvoVoMessageFeedHub : Hub
    {
        private readonly Queue<object> received = new Queue<object>();
        private Assembly gameAssembly;
        private string gamePrefix;

        public garvoVoMessageFeedHub() : base("garvoVoMessageFeedHub")
        {
            On("Message", Pushed);
        }

        /// <summary>The session the server opened for this connection (SignalRConnection's answer).</summary>
        public Guid SessionId { get; private set; }

        /// <summary>The game whose messages this client reads: its assembly and its prefix.</summary>
        public void SetAssemblys(Assembly gameAssembly, string gamePrefix)
        {
            this.gameAssembly = gameAssembly;
            this.gamePrefix = gamePrefix;
        }

        /// <summary>
        /// Binds the connection to the signed-in account: from now on the server pushes the
        /// account's messages here, first those it kept while the player was away, except the ones
        /// listed as received already. The answer is the new session.
        /// </summary>
        public Promise<GuidSignal> SignalRConnection(List<Guid> receivedMessageIds)
        {
            return garvoVoSignalRHubRunner.Run<GuidSignal>(this, "SignalRConnection", receivedMessageIds)
                .Done(signal =>
                {
                    if (signal != null)
                    {
                        SessionId = signal.Guid;
                    }
                });
        }

        /// <summary>Sends a line to the player's own chat thread; the feed brings it back.</summary>
        public void SendChatMessage()
        {
            garvoVoSignalRHubRunner.Run<EmptySignal>(this, "SendChatMessage", new StringSignal("Test " + DateTime.UtcNow.ToString("O")));
        }

        /// <summary>Hands the messages that came since the last frame to LPManager.</summary>
        public void Update()
        {
            while (received.Count > 0)
            {
                LPManager.Instance.HandleMessage(received.Dequeue());
            }
        }

        private void Pushed(Hub hub, MethodCallMessage call)
        {
            if (call.Arguments.Length == 0)
            {
                return;
            }
            StreamMessage message;
            try
            {
                message = (StreamMessage)JsonHelper.Deserialize((JToken)call.Arguments[0], typeof(StreamMessage));
            }
            catch (Exception e)
            {
                Db.LogException("garvoVoMessageFeedHub: unreadable feed message", e);
                return;
            }
            var assembly = string.IsNullOrEmpty(message.GamePrefix) ? typeof(StreamMessage).Assembly
                : message.GamePrefix == gamePrefix ? gameAssembly : null;
            var type = assembly == null ? null : assembly.GetType(message.MessageType);
            if (type == null)
            {
                Db.LogWarning("garvoVoMessageFeedHub: message of unknown type " + message.MessageType + " (" + message.GamePrefix + ") dropped.");
                return;
            }
            try
            {
                received.Enqueue(JsonHelper.Deserialize(JToken.Parse(message.Message), type));
            }
            catch (Exception e)
            {
                Db.LogException("garvoVoMessageFeedHub: unreadable " + message.MessageType, e);
            }
        }
    }
}
