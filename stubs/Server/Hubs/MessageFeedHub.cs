// Stand-in for the game's server: the message feed hub's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;

namespace GameServer
{
    public class MessageFeedHub
    {
        private readonly ServerState state;
        private readonly Feed feed;

        public MessageFeedHub(ServerState state, Feed feed)
        {
            this.state = state;
            this.feed = feed;
        }

        /// <summary>
        /// Binds the connection to the account and opens a session; the messages that waited for
        /// the account go out now, except those the client has.
        /// </summary>
        public GuidSignal SignalRConnection(Caller caller, List<Guid> receivedMessageIds)
        {
            var session = Guid.NewGuid();
            var account = caller.Account;
            account.Connections[caller.ConnectionId] = session;
            var received = receivedMessageIds ?? new List<Guid>();
            var waiting = account.Waiting.Where(m => !received.Contains(m.MessageId)).ToList();
            account.Waiting.Clear();
            feed.Send(new[] { caller.ConnectionId }, waiting);
            return new GuidSignal(session);
        }

        /// <summary>Writes the text to the account's own thread; the feed brings it back.</summary>
        public EmptySignal SendChatMessage(Caller caller, StringSignal text)
        {
            var message = new ChatThreadMessage { Sender = caller.Account.Id, Message = text.String, Time = DateTime.UtcNow };
            state.OwnThread(caller.Account).ChatMessages.Add(message);
            feed.Push(caller.Account, null, message);
            return new EmptySignal();
        }
    }
}
