using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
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
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so the static
        /// scene settings a test changed do not carry over into the next test.
        /// </summary>
        public void Dispose()
        {
            Example.Scene.ServerUrl = null;
            Example.Scene.ShowDebugGui = false;
        }

        /// <summary>Past the intro to the menu, which signs in and connects.</summary>
        private static void Enter()
        {
            // The Continue click is only accepted once the intro has set acceptcontinue.
            Assert.True(OnlineServer.RunUntil(() => ABVIntroManager.Instance.acceptcontinue, 10f));
            Assert.Equal("ok", Host.Execute("click Continue"));
            // Gives the menu time to sign in and connect before callers check IsOnline.
            Host.Wait(3);
        }

        /// <summary>Starts the scene against the server and enters the menu; the account's id.</summary>
        private static Guid SignIn(OnlineServer server, string dataFolder = null)
        {
            // Must precede SceneFixture.Start so that the scene connects to this server;
            // dataFolder keeps the client's stored data, so the same folder means the same device.
            Example.Scene.ServerUrl = server.Url;
            SceneFixture.Start(dataFolder);
            Enter();
            Assert.True(OnlineServer.RunUntil(() => SRManager.Instance.IsOnline, 10f));
            // Tests compare this id with the server's account ids, and after a restart with the
            // first id.
            return ddNetIdentityManager.Instance.ddNetId;
        }

        private static string Click(Component target)
        {
            // "#" with the instance id addresses exactly this object rather than any object with
            // the same name.
            return Host.Execute("click #" + target.gameObject.GetInstanceID());
        }

        /// <summary>Opens the game from the running games; true once it is shown.</summary>
        private static bool OpenFromRunningGames(Guid gameId)
        {
            Assert.Equal("ok", Click(MenuManager.Instance.transform.Find("MainMenu/RunningGames")));
            var tiles = OnlinePlayManagerBase<Game, Player, Statistics>.Instance.Tiles;
            // The tiles are keyed by game id. The tile must exist and be active before it can be
            // clicked.
            Assert.True(OnlineServer.RunUntil(() => tiles.ContainsKey(gameId) && tiles[gameId].gameObject.activeInHierarchy, 10f));
            Assert.Equal("ok", Click(tiles[gameId]));
            var screen = MainGameScreenManager.Instance;
            // Shown means this game is current, both seats are mapped to a screen side, and no
            // reload is pending.
            return OnlineServer.RunUntil(() => GameHolder.Instance.CurrentGameGuid == gameId
                                               && screen.DirectionToGuid.Count == 2 && !screen.Reloading, 30f);
        }

        /// <summary>A new game of the two accounts (seat order as given).</summary>
        private static Game NewGame(GameType type, Guid one, Guid two)
        {
            var seats = new List<PlayerIdNamePic>
            {
                new PlayerIdNamePic { Id = one, Name = "One", ImageUrl = "abv_STD" },
                new PlayerIdNamePic { Id = two, Name = "Two", ImageUrl = "abv_STD" }
            };
            // Uses an empty building list, unlike the expansion buildings of AIGame. The dummy
            // manager receives the start callbacks, so no client sees them.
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
            // Read is used here to change server state. The game is stored in s.Games before
            // Records.GameEnded counts it.
            server.Read(s =>
            {
                var game = NewGame(GameType.RANDOM, winner, loser);
                var dummy = new ABVDummyMessageManager();
                // The wood the winner takes is what the winner's statistics panel later shows as
                // "3".
                GameLogicController.PlaceWorker(game, ActionFieldType.Forestry, winner, dummy);
                GameLogicController.Surrender(game, loser, dummy);
                s.Games[game.Id] = game;
                // The same "abv" key is used when the achievements are read back with
                // Records.Achievements.
                Records.GameEnded(s, game, "abv");
                return game;
            });
        }

        private static Guid OtherAccount(OnlineServer server, string device)
        {
            // Each new device name gives a further account; the tests use "other" and "third" as
            // two separate opponents.
            return server.Read(s => s.SignIn(device, "Test").Id);
        }

        [Fact]
        public void OwnProfileShowsTheServersStatisticsAndRetriesAfterAFailure()
        {
            using (var server = new OnlineServer())
            {
                var me = SignIn(server);
                var other = OtherAccount(server, "other");
                // The signed-in account now has one ranked win against "other".
                PlayRankedGameOnServer(server, me, other);

                var profile = ProfileManagerBase.Instance;
                Assert.Equal("ok", Host.Execute("click Profile"));

                // Waits on the first text to change; the other fields are read right after it.
                Assert.True(OnlineServer.RunUntil(() => profile.GamesPlayedText.text == "1", 10f));
                Assert.Equal("1", profile.GamesWonText.text);
                Assert.Equal("0", profile.GamesLostText.text);
                Assert.Equal("0", profile.FriendlyGamesPlayedText.text);
                Assert.Equal("1000", profile.ELOText.text);
                // The cast is needed because the resource fields exist only on the ABV panel.
                var panel = (ABVStatisticsManager)StatisticsManager<Statistics>.Instance;
                Assert.Equal("3", panel.Wood.text);
                Assert.Equal("0", panel.Stone.text);

                // The running games' blocker hides its button for a while; back in the menu, the
                // server does not know the account for a moment: the error is shown with a retry.
                var blocker = LoadingBlockerManager.Instance;
                Assert.Equal("ok", Host.Execute("click RunningGames"));
                // Waits until the blocker shows the running-games message but is already hidden,
                // and the back button exists.
                Assert.True(OnlineServer.RunUntil(() => blocker.MessageText.text == I2.Loc.ScriptLocalization.Get("Loading running games") && !blocker.gameObject.activeSelf
                                                   && Host.Find("RunningGamesBack") != null, 10f));
                Assert.Equal("ok", Host.Execute("click RunningGamesBack"));
                GameServer.Account account = null;
                // Removes the account from the server but keeps it so it can be put back; the
                // lambda returns Remove's result.
                server.Read(s => { account = s.Accounts[me]; return s.Accounts.Remove(me); });
                Assert.True(OnlineServer.RunUntil(() => Host.Find("Profile") != null, 5f));
                Assert.Equal("ok", Host.Execute("click Profile"));
                // While the account is missing, the profile request fails: the blocker shows its
                // button with the error and an "Ok" label, and the panel falls back to 0 wood.
                Assert.True(OnlineServer.RunUntil(() => blocker.Button.gameObject.activeInHierarchy, 60f));
                Assert.Equal("An error occured", blocker.MessageText.text);
                Assert.Equal("Ok", Assert.Single(blocker.Button.GetComponentsInChildren<UnityEngine.UI.Text>()).text);
                Assert.Equal("0", panel.Wood.text);

                server.Read(s => s.Accounts[me] = account);
                // A second game, this time lost, proves that the retry fetches fresh numbers: 2
                // played, 1 lost. Wood stays 3, because only the winner seat takes wood.
                PlayRankedGameOnServer(server, other, me);
                // The blocker's button retries the profile request.
                Assert.Equal("ok", Click(blocker.Button));

                Assert.True(OnlineServer.RunUntil(() => profile.GamesPlayedText.text == "2", 10f));
                Assert.Equal("1", profile.GamesLostText.text);
                Assert.False(blocker.gameObject.activeSelf);
                Assert.Equal("3", panel.Wood.text);
            }
        }

        [Fact]
        public void TheProfileConnectsWhenTheServerStartedAfterTheClient()
        {
            string url;
            // Starting and disposing a server yields a URL where nothing is listening, so the
            // client starts offline.
            using (var free = new OnlineServer())
            {
                url = free.Url;
            }
            Example.Scene.ServerUrl = url;
            SceneFixture.Start();
            Enter();
            Assert.Equal("ok", Host.Execute("click Profile"));
            var blocker = LoadingBlockerManager.Instance;
            // With no server, the profile request fails and the blocker offers its button.
            Assert.True(OnlineServer.RunUntil(() => blocker.Button.gameObject.activeInHierarchy, 20f));

            // A server now listens on the same address. The trailing slash of Url is trimmed
            // before it is passed back.
            using (var server = new OnlineServer(url.TrimEnd('/')))
            {
                Assert.Equal("ok", Click(blocker.Button));

                var profile = ProfileManagerBase.Instance;
                Assert.True(OnlineServer.RunUntil(() => profile.ELOText.text == "1000", 10f));
                Assert.Equal("0", profile.GamesPlayedText.text);
                Assert.True(SRManager.Instance.IsOnline);
                Assert.False(blocker.gameObject.activeSelf);
            }
        }

        [Fact]
        public void SmallProfileOfTheOtherPlayerShowsItsRankAndStatistics()
        {
            using (var server = new OnlineServer())
            {
                var me = SignIn(server);
                var other = OtherAccount(server, "other");
                // The other account wins against "third", so its statistics read 1 played, 1 won,
                // 0 lost.
                PlayRankedGameOnServer(server, other, OtherAccount(server, "third"));
                // The small profile shows these ranking points as its ELO text.
                server.Read(s => s.Accounts[other].RankingPoints = 1234);
                var game = server.Read(s =>
                {
                    // The signed-in account sits in seat one ("One"), the other account in seat
                    // two ("Two").
                    var g = NewGame(GameType.RANDOM, me, other);
                    s.Games[g.Id] = g;
                    return g;
                });
                Assert.True(OpenFromRunningGames(game.Id));

                var screen = MainGameScreenManager.Instance;
                // The button is named "leftPlayerProfile" or "rightPlayerProfile", depending on
                // the side the other player was mapped to.
                Assert.Equal("ok", Host.Execute("click " + (screen.DirectionToGuid[BorderDirection.Left] == other ? "left" : "right") + "PlayerProfile"));

                var small = SmallProfileManager.Instance;
                Assert.True(OnlineServer.RunUntil(() => small.GamesWonText.text == "1", 10f));
                Assert.Equal("Two", small.NameText.text);
                Assert.Equal("1", small.GamesPlayedText.text);
                Assert.Equal("0", small.GamesLostText.text);
                Assert.Equal("1234", small.ELOText.text);
                Assert.True(OnlineServer.RunUntil(() => small.RankImages[4].gameObject.activeSelf, 5f));
                // Exactly one rank badge is active, the one at index 4.
                Assert.Single(small.RankImages, badge => badge.gameObject.activeSelf);
                // Neither a friend nor the player: befriending is offered.
                Assert.True(small.AddFriendButton.gameObject.activeSelf);

                // Closed with its button; the player's own profile offers no friend request, and
                // leaving the game takes it away.
                Assert.Equal("ok", Click(small.Panel.transform.Find("Close")));
                Assert.False(small.Panel.activeSelf);
                // The same button lookup, this time for the player's own side.
                Assert.Equal("ok", Host.Execute("click " + (screen.DirectionToGuid[BorderDirection.Left] == me ? "left" : "right") + "PlayerProfile"));
                Assert.True(OnlineServer.RunUntil(() => small.Panel.activeSelf && small.NameText.text == "One", 10f));
                Assert.False(small.AddFriendButton.gameObject.activeSelf);
                Assert.Equal("ok", Host.Execute("click \"Open Menu\""));
                Assert.True(OnlineServer.RunUntil(() => Host.Find("ToMainMenu") != null, 5f));
                Assert.Equal("ok", Host.Execute("click ToMainMenu"));
                // Leaving the game for the main menu also closes the small profile.
                Assert.True(OnlineServer.RunUntil(() => !small.Panel.activeSelf, 10f));
            }
        }

        [Fact]
        public void AchievementsUnlockedOnlineAreShownUnlockedAfterARestartWithoutANotification()
        {
            using (var server = new OnlineServer())
            {
                // A unique temporary data folder stands in for the device, so the restart below
                // finds the same stored data.
                var folder = Path.Combine(Path.GetTempPath(), "abv-tests-" + Guid.NewGuid().ToString("N"));
                var me = SignIn(server, folder);
                // The other player is on the move and out of time: the player claims the win (ranked).
                var game = server.Read(s =>
                {
                    // The other account takes seat one, and its turn is already overdue, so the
                    // client offers the victory claim.
                    var g = NewGame(GameType.RANDOM, OtherAccount(server, "other"), me);
                    g.MetaGameInfos.NextTurnDueTime = DateTime.UtcNow.AddMinutes(-1);
                    s.Games[g.Id] = g;
                    return g;
                });
                Assert.True(OpenFromRunningGames(game.Id));
                var victory = TopPanelManager.Instance.VictoryButton;
                Assert.True(OnlineServer.RunUntil(() => victory.activeSelf, 5f));
                // The victory button is a GameObject, so it is clicked through its own instance
                // id.
                Assert.Equal("ok", Host.Execute("click #" + victory.GetInstanceID()));
                // The server counts the ended game's achievements: played one, won a ranked one.
                Assert.True(OnlineServer.RunUntil(() => server.Read(s => Records.Achievements(s.Accounts[me], "abv").ContainsKey("ELOquent")), 10f));

                // The program ends (its connection with it) and starts again on the same device.
                Assert.Equal("ok", Host.Execute("quit"));
                // The connection is closed too, so the second SignIn must reconnect from scratch.
                Host.Shutdown();
                SRManager.Instance.ForceClose();
                // The same data folder must sign in to the same account.
                Assert.Equal(me, SignIn(server, folder));

                var display = AchievementsDisplayManager.Instance;
                Assert.True(OnlineServer.RunUntil(() => display.AchievementSet("Noob") && display.AchievementSet("ELOquent"), 10f));
                // Unlocked icons are white and locked ones use LockedColor; Color == compares
                // approximately.
                Assert.Equal(Color.white, display.Icons.Single(icon => icon.name == "Noob").color);
                Assert.Equal(display.LockedColor, display.Icons.Single(icon => icon.name == "Builder").color);
                // The condition is expected to stay false, so this waits out the whole limit.
                Assert.False(OnlineServer.RunUntil(() => NotificationsManager.Instance.Panel.activeSelf, 5f));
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

                // An empty id names no game, so the tap leads to the running games list.
                OneSignal.OpenNotification(new Dictionary<string, object> { { "Id", Guid.Empty.ToString() } });
                Assert.True(OnlineServer.RunUntil(() => zfTransitionQueueManager.Instance.Current == "MenuToRunning", 5f));

                OneSignal.OpenNotification(new Dictionary<string, object> { { "Id", game.Id.ToString() } });
                Assert.True(OnlineServer.RunUntil(() => GameHolder.Instance.CurrentGameGuid == game.Id, 20f));
                // The game opens with the signed-in account as player one, because that is the
                // seat NewGame gave it.
                Assert.Equal(me, GameHolder.Instance.GetCurrentGameData().Data.PlayerOneID);
            }
        }

        [Fact]
        public void ABugReportFromTheDebugGuiUploadsTheLogTheDescriptionAndTheLocalGame()
        {
            using (var server = new OnlineServer())
            {
                // The server URL is set before the local game starts, so the client still connects
                // for the upload.
                Example.Scene.ServerUrl = server.Url;
                Example.Scene.ShowDebugGui = true;
                var game = Client.LocalGameTests.StartLocalGame();
                Assert.True(OnlineServer.RunUntil(() => SRManager.Instance.IsOnline, 10f));

                Assert.Equal("ok", Host.Execute("click \"Report Bug\""));
                // Sets the description through the manager's handler rather than by typing.
                Assert.Equal("ok", Host.Execute("call ReportBugManager.DescriptionChanged \"The farm froze\""));
                Assert.Equal("ok", Host.Execute("click Send"));

                Assert.True(OnlineServer.RunUntil(() => server.Read(s => s.BugReports.Count) == 1, 10f));
                var sent = server.Read(s => s.BugReports[0]);
                Assert.Equal("The farm froze", sent.BugReport);
                Assert.Equal(game.Id, sent.GameId);
                Assert.Contains("LPManager awake", sent.Log);
                // The local game arrives as GZip-compressed JSON; its text must contain the game
                // id.
                using (var zipped = new GZipStream(new MemoryStream(sent.ZippedJsonLocalGame), CompressionMode.Decompress))
                using (var reader = new StreamReader(zipped))
                {
                    Assert.Contains(game.Id.ToString(), reader.ReadToEnd());
                }
                // After sending, the report panel closes on its own.
                Assert.True(OnlineServer.RunUntil(() => !ReportBugManager.Instance.Panel.activeSelf, 2f));

                // Opened again, it sends what its field still shows.
                Assert.Equal("ok", Host.Execute("click \"Report Bug\""));
                // No new description is entered, so this second report must repeat the previous
                // text.
                Assert.Equal("ok", Host.Execute("click Send"));
                Assert.True(OnlineServer.RunUntil(() => server.Read(s => s.BugReports.Count) == 2, 10f));
                Assert.Equal("The farm froze", server.Read(s => s.BugReports[1].BugReport));
            }
        }

        [Fact]
        public void TheDebugGuiButtonsCloseAndOpenTheConnectionRenewTheSessionAndSendAChatLine()
        {
            using (var server = new OnlineServer())
            {
                Example.Scene.ShowDebugGui = true;
                var me = SignIn(server);
                // The "show" output lists a "Connected: " entry with the current connection id.
                Assert.Contains("\"Connected: " + SRManager.Instance.ConnectionId, Host.Execute("show"));

                Assert.Equal("ok", Host.Execute("click ForceClose"));
                // Closing the connection on purpose goes offline without raising the loading
                // blocker.
                Assert.True(OnlineServer.RunUntil(() => !SRManager.Instance.IsOnline, 5f));
                Assert.False(LoadingBlockerManager.Instance.gameObject.activeSelf);
                Assert.Equal("ok", Host.Execute("click connect"));
                Assert.True(OnlineServer.RunUntil(() => SRManager.Instance.IsOnline, 10f));
                // Once reconnected, the connectivity image turns green.
                Assert.Equal(Color.green, TopPanelManager.Instance.ConnectivityImage.color);

                var session = SRManager.Instance.SessionID;
                Assert.Equal("ok", Host.Execute("click SignalrConnection"));
                // SignalrConnection must produce a different session id.
                Assert.True(OnlineServer.RunUntil(() => SRManager.Instance.SessionID != session, 10f));
                Assert.Equal("ok", Host.Execute("click SendChatMessage"));
                // The chat line is stored in the account's own thread on the server.
                Assert.True(OnlineServer.RunUntil(() => server.Read(s => s.OwnThread(s.Accounts[me]).ChatMessages.Count) == 1, 10f));
                Assert.StartsWith("Test ", server.Read(s => s.OwnThread(s.Accounts[me]).ChatMessages[0].Message));
            }
        }

        [Fact]
        public void TheRateButtonIsOfferedOnceAndOpensTheRatingPage()
        {
            Func<GameObject> surrender = () =>
            {
                // Hidden until the end screen offers it.
                var rate = EndGameScreenManager.Instance.transform.Find("RateButton").gameObject;
                // The button is hidden first, so its later state reflects only what the end screen
                // did after this surrender.
                rate.SetActive(false);
                Host.Execute("click Open Menu");
                Host.Execute("click Surrender");
                Assert.Equal("ok", Host.Execute("click YesButton"));
                Assert.True(OnlineServer.RunUntil(() => GameHolder.Instance.GetCurrentGameData().Data.MetaGameInfos.GameEnded, 30f));
                // The result is not asserted here: the first run expects the button to show, the
                // second expects it to stay hidden.
                OnlineServer.RunUntil(() => rate.activeSelf, 10f);
                // A local game unlocks no achievement.
                Assert.False(NotificationsManager.Instance.Panel.activeSelf);
                return rate;
            };

            Client.LocalGameTests.StartLocalGame();
            var button = surrender();
            Assert.True(button.activeSelf);
            var page = new StringWriter();
            var error = Console.Error;
            // The click logs the URL it opens to Console.Error, so the error stream is captured
            // for the check below.
            Console.SetError(page);
            try
            {
                Assert.Equal("ok", Host.Execute("click RateButton"));
            }
            finally
            {
                // Restored in finally, so a failing click does not leave Console.Error redirected
                // for later tests.
                Console.SetError(error);
            }
            Assert.Contains("[OpenURL] " + UniRate.Instance.RateURL, page.ToString());
            // Once clicked, the button hides.
            Assert.False(button.activeSelf);

            // The program starts again on the same device.
            Host.Execute("quit");
            // Restarts with the same persistent data path, i.e. the same device, so the rating
            // already given must keep the button hidden.
            Client.LocalGameTests.StartLocalGame(null, Application.persistentDataPath);
            Assert.False(surrender().activeSelf);
        }
    }
}
