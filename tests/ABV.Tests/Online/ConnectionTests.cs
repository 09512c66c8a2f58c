/*
 * Starts the scene against an OnlineServer, or against the address of a server that has already
 * been disposed, and follows the sign-in. It watches three things: SRManager's IsOnline and
 * SessionID, the top panel's connectivity colour, and the server's account records.
 * OnlineServer.RunUntil polls a condition until it holds or the given limit runs out, so each wait
 * returns a bool for the assertion. Green stands for online and gray for offline in these checks.
 * Dispose clears Example.Scene.ServerUrl after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace ABV.Tests.Online
{
    public class ConnectionTests : IDisposable
    {
        public void Dispose()
        {
            // xUnit creates a new instance for each test and disposes it afterwards, so clearing
            // the static address here keeps it from carrying into the next test.
            Example.Scene.ServerUrl = null;
        }

        private static Color Connectivity
        {
            get { return TopPanelManager.Instance.ConnectivityImage.color; }
        }

        /// <summary>Starts the scene pointed at the address and leaves the intro for the menu, which signs in.</summary>
        private static void ToMenu(string serverUrl)
        {
            OnlineServer.StartScene(serverUrl);
            Host.Wait(2);
            Assert.Equal("ok", Host.Execute("click Continue"));
        }

        [Fact]
        public void SignsInConnectsAndReportsPresence()
        {
            using (var server = new OnlineServer())
            {
                ToMenu(server.Url);

                // The account is looked up on the server under the id held by
                // ddNetIdentityManager, showing that signing in created it there.
                Assert.True(OnlineServer.RunUntil(() => SRManager.Instance.IsOnline, 10f));
                Assert.Equal(Color.green, Connectivity);
                var account = ddNetIdentityManager.Instance.ddNetId;
                Assert.True(server.Read(s => s.Accounts.ContainsKey(account)));
                // The message feed opens its session for the connection.
                Assert.True(OnlineServer.RunUntil(() => SRManager.Instance.SessionID != Guid.Empty, 5f));

                // The presence report runs every 30 seconds while online.
                Assert.True(OnlineServer.RunUntil(() => server.Read(s => s.Accounts[account].LastOnline.ContainsKey("abv")), 35f));
            }
        }

        [Fact]
        public void LosingTheServerTurnsGrayAndShowsTheNetworkError()
        {
            using (var server = new OnlineServer())
            {
                ToMenu(server.Url);
                Assert.True(OnlineServer.RunUntil(() => SRManager.Instance.IsOnline, 10f));

                // Only the server stops while the scene keeps running. The limit of 60 gives the
                // client time to notice the lost connection.
                server.Stop();

                Assert.True(OnlineServer.RunUntil(() => Connectivity == Color.gray, 60f));
                Assert.False(SRManager.Instance.IsOnline);
                var blocker = LoadingBlockerManager.Instance;
                // Once offline, the loading blocker shows its button with the localized
                // garvoVoNetworkError text.
                Assert.True(OnlineServer.RunUntil(() => blocker.Button.gameObject.activeInHierarchy, 2f));
                Assert.Equal(I2.Loc.ScriptLocalization.Get("garvoVoNetworkError"), blocker.MessageText.text);
            }
        }

        [Fact]
        public void AWrongServerAddressFailsWithTheErrorLogged()
        {
            string port;
            // A server is created and disposed at once, so its Url names an address where nothing
            // answers any more. The variable called port holds that whole Url.
            using (var nowhere = new OnlineServer())
            {
                port = nowhere.Url;
            }
            var errors = new List<string>();
            // Records only Error-level log messages. The handler is removed in finally, so it does
            // not outlive the test even when an assertion throws.
            Application.LogCallback record = (condition, trace, type) =>
            {
                if (type == LogType.Error) errors.Add(condition);
            };
            Application.logMessageReceived += record;
            try
            {
                ToMenu(port);

                // The failure is recognized by the start of the logged message only.
                Assert.True(OnlineServer.RunUntil(() => errors.Any(e => e.StartsWith("SignalR Authentication failed")), 10f));
                Assert.False(SRManager.Instance.IsOnline);
                Assert.Equal(Color.gray, Connectivity);
            }
            finally
            {
                Application.logMessageReceived -= record;
            }
        }
    }
}
