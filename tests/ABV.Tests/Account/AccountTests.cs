using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using ABV.Tests.Online;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using GameServer;
using Assets.Scripts.GameScreen;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace ABV.Tests.Account
{
    /// <summary>
    /// The account side against the server stand-in: profile, small profile, achievements, push
    /// taps and bug reports.
    /// </summary>
    public class AccountTests : IDisposable
    {
        public void Dispose()
        {
            Example.Scene.ServerUrl = null;
        }

        /// <summary>Starts the scene against the server and signs in; the account's id.</summary>
        private static Guid SignIn(OnlineServer server)
        {
            OnlineServer.StartScene(server.Url);
            var login = LPManager.Instance.Login();
            Assert.True(OnlineServer.RunUntil(() => !login.IsPending && SRManager.Instance.IsOnline, 10f));
            return ddNetIdentityManager.Instance.ddNetId;
        }

        /// <summary>A new game of the two accounts (seat order as given).</summary>
        private static Game NewGame(GameType type, Guid one, Guid two)
        {
            var seats = new List<PlayerIdNamePic>
            {
                new PlayerIdNamePic { Id = one, Name = "One", ImageUrl = "abv_STD" },
                new PlayerIdNamePic { Id = two, Name = "Two", ImageUrl = "abv_STD" }
            };
            var game = GameLogicController.CreateNewGame(type, seats, Guid.NewGuid(), 30, 4, 4, 10, 8, 3, new List<string>());
            new GameLogicController().StartGame(game, new ABVDummyMessageManager());
            return game;
        }

        /// <summary>
        /// On the server: seat one takes the wood (3) and seat two surrenders; the end is counted
        /// as the game hub counts it.
        /// </summary>
        private static void PlayRankedGameOnServer(OnlineServer server, Guid winner, Guid loser)
        {
            server.Read(s =>
            {
                var game = NewGame(GameType.RANDOM, winner, loser);
                var dummy = new ABVDummyMessageManager();
                GameLogicController.PlaceWorker(game, ActionFieldType.Forestry, winner, dummy);
                GameLogicController.Surrender(game, loser, dummy);
                s.Games[game.Id] = game;
                Records.GameEnded(s, game, "abv");
                return game;
            });
        }

        private static Guid OtherAccount(OnlineServer server, string device)
        {
            return server.Read(s => s.SignIn(device, "Test").Id);
        }

        [Fact]
        public void OwnProfileShowsTheServersStatisticsAndRetriesAfterAFailure()
        {
            using (var server = new OnlineServer())
            {
                var me = SignIn(server);
                var other = OtherAccount(server, "other");
                PlayRankedGameOnServer(server, me, other);

                var profile = ProfileManagerBase.Instance;
                profile.ProfileClicked();

                Assert.True(OnlineServer.RunUntil(() => profile.GamesPlayedText.text == "1", 10f));
                Assert.Equal("1", profile.GamesWonText.text);
                Assert.Equal("0", profile.GamesLostText.text);
                Assert.Equal("0", profile.FriendlyGamesPlayedText.text);
                Assert.Equal("1000", profile.ELOText.text);
                var panel = (ABVStatisticsManager)StatisticsManager<Statistics>.Instance;
                Assert.Equal("3", panel.Wood.text);
                Assert.Equal("0", panel.Stone.text);

                // The server does not know the account for a moment: the error is shown with a retry.
                GameServer.Account account = null;
                server.Read(s => { account = s.Accounts[me]; return s.Accounts.Remove(me); });
                profile.ProfileClicked();
                var blocker = LoadingBlockerManager.Instance;
                Assert.True(OnlineServer.RunUntil(() => blocker.Button.gameObject.activeInHierarchy, 60f));
                Assert.Equal("An error occured", blocker.MessageText.text);
                Assert.Equal("0", panel.Wood.text);

                server.Read(s => s.Accounts[me] = account);
                PlayRankedGameOnServer(server, other, me);
                blocker.ButtonClicked();

                Assert.True(OnlineServer.RunUntil(() => profile.GamesPlayedText.text == "2", 10f));
                Assert.Equal("1", profile.GamesLostText.text);
                Assert.False(blocker.gameObject.activeSelf);
                Assert.Equal("3", panel.Wood.text);
            }
        }

        [Fact]
        public void SmallProfileOfTheOtherPlayerShowsItsRankAndStatistics()
        {
            using (var server = new OnlineServer())
            {
                var me = SignIn(server);
                var other = OtherAccount(server, "other");
                PlayRankedGameOnServer(server, other, OtherAccount(server, "third"));
                server.Read(s => s.Accounts[other].RankingPoints = 1234);
                var game = server.Read(s =>
                {
                    var g = NewGame(GameType.RANDOM, me, other);
                    s.Games[g.Id] = g;
                    return g;
                });
                // The game is opened from the running games.
                MenuManager.Instance.RunningClicked();
                Assert.True(OnlineServer.RunUntil(() => GameHolder.Instance.Games.ContainsKey(game.Id), 10f));
                MessageManager.Instance.RequestChangeGame(game.Id);
                var screen = MainGameScreenManager.Instance;
                Assert.True(OnlineServer.RunUntil(() => GameHolder.Instance.CurrentGameGuid == game.Id
                                                         && screen.DirectionToGuid.Count == 2 && !screen.Reloading, 30f));

                screen.SmallProfileClicked(screen.DirectionToGuid[BorderDirection.Left] == other ? 0 : 1);

                var small = SmallProfileManager.Instance;
                Assert.True(OnlineServer.RunUntil(() => small.GamesWonText.text == "1", 10f));
                Assert.Equal("Two", small.NameText.text);
                Assert.Equal("1", small.GamesPlayedText.text);
                Assert.Equal("0", small.GamesLostText.text);
                Assert.Equal("1234", small.ELOText.text);
                Assert.True(OnlineServer.RunUntil(() => small.RankImages[4].gameObject.activeSelf, 5f));
                Assert.Single(small.RankImages, badge => badge.gameObject.activeSelf);
                // Neither a friend nor the player: befriending is offered.
                Assert.True(small.AddFriendButton.gameObject.activeSelf);
            }
        }

        [Fact]
        public void FinishingAnOnlineGameUnlocksItsAchievementsOnceWithANotification()
        {
            using (var server = new OnlineServer())
            {
                // A ranked game the account lost, ended on the server: it has played one (Noob).
                // Then the app starts again.
                var me = SignIn(server);
                var other = OtherAccount(server, "other");
                PlayRankedGameOnServer(server, other, me);
                SRManager.Instance.ForceClose();
                UnityEngine.SceneManagement.SceneManager.LoadScene(0);
                Host.Frame();
                var login = LPManager.Instance.Login();
                Assert.True(OnlineServer.RunUntil(() => !login.IsPending && SRManager.Instance.IsOnline, 10f));
                Assert.Equal(me, ddNetIdentityManager.Instance.ddNetId);
                var notifications = NotificationsManager.Instance;
                var display = AchievementsDisplayManager.Instance;
                var holder = GameHolder.Instance;

                // Ends a game of the two on this client; true when a notification comes up (the
                // queue is worked off as the end screen does).
                Func<bool, bool> finishShows = local =>
                {
                    var game = NewGame(local ? GameType.Local : GameType.RANDOM, me, other);
                    var data = new GameData<Game, Player, Statistics> { Data = game, IsLocal = local };
                    data.LocalPlayers.Add(me);
                    holder.Games[game.Id] = data;
                    holder.CurrentGameGuid = game.Id;
                    GameLogicController.Surrender(game, other, MessageManager.Instance);
                    return OnlineServer.RunUntil(() =>
                    {
                        AchievementsManager.Instance.UnlockQueuedAchievements(true, false);
                        return notifications.Panel.activeSelf;
                    }, 3f);
                };

                // A local game unlocks nothing.
                Assert.False(finishShows(true));
                Assert.False(display.AchievementSet("Noob"));

                // A won ranked game: Noob the server had already; won a ranked one (ELOquent) is new.
                Assert.True(finishShows(false));
                Assert.Equal("Achievement unlocked: ELOquent", notifications.Text.text);
                Assert.True(OnlineServer.RunUntil(() => !notifications.Panel.activeSelf, 10f));
                Assert.True(display.AchievementSet("ELOquent"));
                Assert.False(display.AchievementSet("Noob"));

                // The next won game reaches the same: nothing is shown again.
                Assert.False(finishShows(false));
            }
        }

        [Fact]
        public void APushNotificationTapOpensTheGameItNamesOrTheRunningList()
        {
            using (var server = new OnlineServer())
            {
                var me = SignIn(server);
                var other = OtherAccount(server, "other");
                var game = server.Read(s =>
                {
                    var g = NewGame(GameType.RANDOM, me, other);
                    s.Games[g.Id] = g;
                    return g;
                });
                Assert.True(OnlineServer.RunUntil(() => ABVIntroManager.Instance.acceptcontinue, 10f));

                OneSignal.OpenNotification(new Dictionary<string, object> { { "Id", Guid.Empty.ToString() } });
                Assert.True(OnlineServer.RunUntil(() => zfTransitionQueueManager.Instance.Current == "MenuToRunning", 5f));

                OneSignal.OpenNotification(new Dictionary<string, object> { { "Id", game.Id.ToString() } });
                Assert.True(OnlineServer.RunUntil(() => GameHolder.Instance.CurrentGameGuid == game.Id, 20f));
                Assert.Equal(me, GameHolder.Instance.GetCurrentGameData().Data.PlayerOneID);
            }
        }

        [Fact]
        public void ABugReportUploadsTheLogAndTheLocalGame()
        {
            using (var server = new OnlineServer())
            {
                var me = SignIn(server);
                var game = NewGame(GameType.Local, me, Guid.NewGuid());
                GameHolder.Instance.Games[game.Id] = new GameData<Game, Player, Statistics> { Data = game, IsLocal = true };
                GameHolder.Instance.CurrentGameGuid = game.Id;
                Debug.Log("The farm froze here");

                var report = ReportBugManager.Instance;
                report.ShowWithoutPromise();
                report.DescriptionChanged("The farm froze");
                report.SendClicked();

                Assert.True(OnlineServer.RunUntil(() => server.Read(s => s.BugReports.Count) == 1, 10f));
                var sent = server.Read(s => s.BugReports[0]);
                Assert.Equal("The farm froze", sent.BugReport);
                Assert.Equal(game.Id, sent.GameId);
                Assert.Contains("The farm froze here", sent.Log);
                using (var zipped = new GZipStream(new MemoryStream(sent.ZippedJsonLocalGame), CompressionMode.Decompress))
                using (var reader = new StreamReader(zipped))
                {
                    Assert.Contains(game.Id.ToString(), reader.ReadToEnd());
                }
                Assert.True(OnlineServer.RunUntil(() => !report.Panel.activeSelf, 2f));
            }
        }

        [Fact]
        public void TheRateButtonIsOfferedOnceAndOpensTheRatingPage()
        {
            SceneFixture.Start();
            Func<GameObject> surrenderedLocalGame = () =>
            {
                MenuManager.Instance.StartLocalGame(true);
                Assert.True(OnlineServer.RunUntil(() => GameHolder.Instance.GetCurrentGameData() != null, 30f));
                // Hidden until the end screen offers it.
                var rate = EndGameScreenManager.Instance.transform.Find("RateButton").gameObject;
                rate.SetActive(false);
                MainGameScreenManager.Instance.SurrenderClicked();
                YesNoActionPanelManager.Instance.YesClicked();
                Assert.True(OnlineServer.RunUntil(() => GameHolder.Instance.GetCurrentGameData().Data.MetaGameInfos.GameEnded, 30f));
                OnlineServer.RunUntil(() => rate.activeSelf, 10f);
                return rate;
            };

            var button = surrenderedLocalGame();
            Assert.True(button.activeSelf);
            var page = new StringWriter();
            var error = Console.Error;
            Console.SetError(page);
            try
            {
                Assert.Equal("ok", Host.Execute("call EndGameScreenManager.RateUsClicked"));
            }
            finally
            {
                Console.SetError(error);
            }
            Assert.Contains("[OpenURL] " + UniRate.Instance.RateURL, page.ToString());
            Assert.False(button.activeSelf);

            MainGameScreenManager.Instance.ToMainMenuClicked();
            Host.Wait(3f);
            Assert.False(surrenderedLocalGame().activeSelf);
        }
    }
}
