// Stand-in for the game's server: the message feed. A message for an account goes to the
// connections bound to it (SignalRConnection) as a "Push" of the feed hub's "Message"; while none
// is bound it waits and goes out when one binds.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._GarvoVoLibs.Net;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using Microsoft.AspNetCore.SignalR;

namespace GameServer
{
    public class Feed
    {
        private readonly IHubContext<SignalRHub> hub;

        public Feed(IHubContext<SignalRHub> hub)
        {
            this.hub = hub;
        }

        /// <summary>Sends the message to the account (call under the state's lock).</summary>
        public void Push(Account account, string gamePrefix, object message)
        {
            var stream = new StreamMessage
            {
                MessageId = Guid.NewGuid(),
                GamePrefix = gamePrefix,
                MessageType = message.GetType().FullName,
                Message = JsonHelper.Serialize(message)
            };
            if (account.Connections.Count == 0)
            {
                account.Waiting.Add(stream);
                return;
            }
            Send(account.Connections.Keys.ToList(), new[] { stream });
        }

        public void Send(IReadOnlyList<string> connections, IEnumerable<StreamMessage> messages)
        {
            foreach (var message in messages)
            {
                var json = "{\"H\":\"garvoVoMessageFeedHub\",\"M\":\"Message\",\"A\":[" + JsonHelper.Serialize(message) + "]}";
                hub.Clients.Clients(connections).SendAsync("Push", json);
            }
        }
    }
}
