using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace ABV.Tests.Online
{
    public class ConnectionTests : IDisposable
    {
        public void Dispose()
        {
            Example.Scene.ServerUrl = null;
        }

        private static Color Connectivity
        {
            get { return TopPanelManager.Instance.ConnectivityImage.color; }
        }

        [Fact]
        public void SignsInConnectsAndReportsPresence()
        {
            using (var server = new OnlineServer())
            {
                OnlineServer.StartScene(server.Url);
                var login = LPManager.Instance.Login();

                Assert.True(OnlineServer.RunUntil(() => !login.IsPending, 10f));
                Assert.True(SRManager.Instance.IsOnline);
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
                OnlineServer.StartScene(server.Url);
                var login = LPManager.Instance.Login();
                Assert.True(OnlineServer.RunUntil(() => SRManager.Instance.IsOnline, 10f));

                server.Stop();

                Assert.True(OnlineServer.RunUntil(() => Connectivity == Color.gray, 60f));
                Assert.False(SRManager.Instance.IsOnline);
                var blocker = LoadingBlockerManager.Instance;
                Assert.True(OnlineServer.RunUntil(() => blocker.Button.gameObject.activeInHierarchy, 2f));
                Assert.Equal(I2.Loc.ScriptLocalization.Get("garvoVoNetworkError"), blocker.MessageText.text);
            }
        }

        [Fact]
        public void AWrongServerAddressFailsWithTheErrorLogged()
        {
            string port;
            using (var nowhere = new OnlineServer())
            {
                port = nowhere.Url;
            }
            var errors = new List<string>();
            Application.LogCallback record = (condition, trace, type) =>
            {
                if (type == LogType.Error) errors.Add(condition);
            };
            Application.logMessageReceived += record;
            try
            {
                OnlineServer.StartScene(port);
                var login = LPManager.Instance.Login();
                string reason = null;
                login.Fail(error => reason = error);

                Assert.True(OnlineServer.RunUntil(() => !login.IsPending, 10f));
                Assert.Equal("Connection closed", reason);
                Assert.False(SRManager.Instance.IsOnline);
                Assert.Equal(Color.gray, Connectivity);
                Assert.Contains(errors, e => e.StartsWith("SignalR Authentication failed"));
            }
            finally
            {
                Application.logMessageReceived -= record;
            }
        }
    }
}
