// Stand-in for the game's server: its one SignalR endpoint ("/signalr"), which carries the calls
// of all the hubs the client names. A call comes as "Invoke" with the JSON the client's hub
// wrote ({"H": hub, "M": method, "A": args, "I": index}) and is answered with
// {"I": index, "R": result} or {"I": index, "E": error}; pushes go out as "Push" (see Feed).
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;

namespace GameServer
{
    public class SignalRHub : Hub
    {
        private readonly HubMethods methods;
        private readonly ServerState state;

        public SignalRHub(HubMethods methods, ServerState state)
        {
            this.methods = methods;
            this.state = state;
        }

        public override Task OnConnectedAsync()
        {
            // The endpoint's middleware let only signed-in accounts through.
            Context.Items["account"] = Context.GetHttpContext().Items["account"];
            return base.OnConnectedAsync();
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            lock (state.Lock)
            {
                Account account;
                if (state.Accounts.TryGetValue(AccountId, out account))
                {
                    account.Connections.Remove(Context.ConnectionId);
                }
            }
            return base.OnDisconnectedAsync(exception);
        }

        public string Invoke(string json)
        {
            return methods.Invoke(AccountId, Context.ConnectionId, json);
        }

        private Guid AccountId
        {
            get { return (Guid)Context.Items["account"]; }
        }
    }
}
