using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Assets._GarvoVoLibs.Net;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ABV.Tests.Online
{
    /// <summary>
    /// The other player of a two-player test. The engine stand-in holds one scene per process, so
    /// the second player is not a second scene: it signs in as its own device and talks to the
    /// server's one SignalR endpoint over the same wire the client's BestHTTP stand-in uses (hub
    /// calls as "Invoke", the feed's messages as "Push").
    /// </summary>
    public sealed class RemotePlayer : IDisposable
    {
        private readonly HubConnection connection;

        public RemotePlayer(OnlineServer server)
        {
            var device = "remote-" + Guid.NewGuid().ToString("N");
            string token;
            using (var http = new HttpClient())
            {
                var body = JsonConvert.SerializeObject(new { DeviceId = device, GamePrefix = "abv", DeviceType = "Test" });
                var reply = http.PostAsync(server.Url + "token", new StringContent(body, Encoding.UTF8, "application/json")).Result;
                token = (string)JObject.Parse(reply.Content.ReadAsStringAsync().Result)["AccessToken"];
            }
            Id = server.Read(s => s.AccountsByDevice[device].Id);
            connection = new HubConnectionBuilder()
                .WithUrl(server.Url + "signalr", HttpTransportType.WebSockets,
                    options => options.Headers["Authorization"] = "bearer " + token)
                .Build();
            connection.On<string>("Push", json =>
            {
                var message = JsonHelper.Deserialize<StreamMessage>(JObject.Parse(json)["A"][0].ToString());
                Received.Enqueue(message);
            });
            connection.StartAsync().Wait();
            Call<GuidSignal>("garvoVoMessageFeedHub", "SignalRConnection", new List<Guid>());
        }

        public Guid Id { get; private set; }

        /// <summary>The feed's messages to this player, oldest first.</summary>
        public readonly ConcurrentQueue<StreamMessage> Received = new ConcurrentQueue<StreamMessage>();

        /// <summary>The feed's messages of type T this player has received.</summary>
        public T[] ReceivedOf<T>()
        {
            return Received.Where(m => m.MessageType == typeof(T).FullName)
                .Select(m => JsonHelper.Deserialize<T>(m.Message)).ToArray();
        }

        /// <summary>A game hub call (with its request id); throws with the server's error.</summary>
        public T Game<T>(string method, object signal)
        {
            return Call<T>("garvoVoGameABVHub", method, signal, Guid.NewGuid());
        }

        public T Call<T>(string hub, string method, params object[] args)
        {
            var call = JsonHelper.Serialize(new { H = hub, M = method, A = args, I = "1" });
            var answer = JObject.Parse(connection.InvokeAsync<string>("Invoke", call).Result);
            if (answer["E"] != null)
            {
                throw new InvalidOperationException((string)answer["E"]);
            }
            return (T)JsonHelper.Deserialize(answer["R"], typeof(T));
        }

        public void Dispose()
        {
            connection.DisposeAsync().AsTask().Wait();
        }
    }
}
