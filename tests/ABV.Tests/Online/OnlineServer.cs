using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GameServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine.StandIn;

namespace ABV.Tests.Online
{
    /// <summary>
    /// The server stand-in, started in this process on a free loopback port, and the start's
    /// scene pointed at it.
    /// </summary>
    public sealed class OnlineServer : IDisposable
    {
        private readonly WebApplication app;

        /// <param name="url">Where it listens: a free loopback port unless given.</param>
        public OnlineServer(string url = "http://127.0.0.1:0")
        {
            app = ServerProgram.Create(new[] { "--urls", url });
            app.StartAsync().GetAwaiter().GetResult();
            Url = app.Urls.First() + "/";
            State = app.Services.GetRequiredService<ServerState>();
        }

        public string Url { get; private set; }

        public ServerState State { get; private set; }

        /// <summary>Reads what the server keeps, under its lock.</summary>
        public T Read<T>(Func<ServerState, T> read)
        {
            lock (State.Lock)
            {
                return read(State);
            }
        }

        public void Stop()
        {
            app.StopAsync().GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            SRManager.Instance?.ForceClose();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        /// <summary>Starts the start's scene with the server address set as "--server URL" does.</summary>
        public static void StartScene(string serverUrl)
        {
            Example.Scene.ServerUrl = serverUrl;
            SceneFixture.Start();
        }

        /// <summary>
        /// Runs frames until the condition holds; false after that much game time or 20 s of
        /// wall-clock time (the network answers in wall-clock time).
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float gameSeconds)
        {
            var clock = Stopwatch.StartNew();
            var end = UnityEngine.Time.unscaledTime + gameSeconds;
            while (!condition())
            {
                if (UnityEngine.Time.unscaledTime >= end || clock.Elapsed > TimeSpan.FromSeconds(20))
                {
                    return false;
                }
                Host.Frame();
                Thread.Sleep(1);
            }
            return true;
        }
    }
}
