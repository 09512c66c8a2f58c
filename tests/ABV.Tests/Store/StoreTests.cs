/*
 * Drives the start's scene through Host commands to check how the expansion and custom add-ons
 * behave with and without ownership, and what the store page shows. Each test restarts the scene
 * with SceneFixture, reaches the menu through LocalGameTests.OpenMenu, then clicks or calls named
 * objects and waits with Host.Wait so transitions finish before the assertions. Ownership comes
 * from BillingService.MarkOwnedForTest and lasts for the test's using block. StartedGame, Entries,
 * Active and Owned read back the started game, the store entries and what is shown; Dispose clears
 * the scene's server address after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ABV.Tests.Client;
using ABV.Tests.Online;
using Assets._DDNetSharedScripts.Analytics;
using Assets._DDNetSharedScripts.IAP;
using Billing;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Example;
using Stores;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace ABV.Tests.Store
{
    public class StoreTests : IDisposable
    {
        /// <summary>
        /// Buildings the expansion adds; a game with the owned expansion must hold these on top of
        /// BaseBuildings, so its count is 4 + Expansion.Count.
        /// </summary>
        private static readonly List<string> Expansion = BuildingController.GetExpansion1Buildings();

        /// <summary>
        /// The four buildings a game without add-ons offers; the other games are checked against
        /// this set plus their additions.
        /// </summary>
        private static readonly BuildingType[] BaseBuildings =
        {
            BuildingType.Fachwerkhaus, BuildingType.Liegestallung, BuildingType.Kehlhof, BuildingType.Bauschreinerei
        };

        /// <summary>
        /// xUnit calls this after each test; the address is cleared so the next test's scene does
        /// not start against a server from an earlier one.
        /// </summary>
        public void Dispose()
        {
            Example.Scene.ServerUrl = null;
        }

        /// <summary>
        /// With nothing bought and a setting left from before, nothing starts an expansion game:
        /// the new-game page is not there during the intro, its add-on boxes open the store (and
        /// its back button the menu), and the page's own buttons, also as `call`s, start a base game.
        /// </summary>
        [Fact]
        public void WithNothingBoughtTheAddOnsOpenTheStoreAndContinueStartsABaseGame()
        {
            SceneFixture.Start();
            // Leftover selections from an earlier session: the test proves they are ignored while
            // nothing is owned.
            PlayerPrefs.SetInt("Expansion1Selected", 1);
            PlayerPrefs.SetInt("CustomSelected", 1);
            // During the intro the new-game page does not exist, so both the click and the direct
            // call answer with an error.
            Assert.StartsWith("error", Host.Execute("click ContinueNewGame"));
            Assert.StartsWith("error", Host.Execute("call ABVNewGameManager.ClickContinue"));
            LocalGameTests.OpenMenu();
            Assert.Equal("ok", Host.Execute("call ABVNewGameManager.LocalClicked"));
            // One second lets the page's transition finish before its objects are looked up.
            Host.Wait(1);

            // Unowned add-ons show their purchase text in place of a check box.
            Assert.True(Active("Expansion1PurchaseText"));
            Assert.True(Active("CustomPurchaseText"));
            Assert.False(Active("Expansion1CheckBox"));
            Assert.False(Active("CustomCheckBox"));

            // Each box leaves through the MenuToDLC transition to a store with exactly one entry
            // and no custom panel; StoreBack hides the entries again, and LocalGame reopens the
            // page for the next box.
            foreach (var box in new[] { "Expansion1Button", "CustomButton" })
            {
                Host.Execute("click " + box);
                Host.Wait(1);
                Assert.Equal("MenuToDLC", zfTransitionQueueManager.Instance.Current);
                Assert.Single(Entries());
                Assert.False(Active("CustomPanel"));
                Assert.Equal("ok", Host.Execute("click StoreBack"));
                Host.Wait(1);
                Assert.Empty(Entries());
                Assert.Equal("ok", Host.Execute("click LocalGame"));
                Host.Wait(1);
            }
            // The clicks opened the store instead of toggling the selection.
            Assert.False(Active("Expansion1Checkmark"));

            // Without ownership the call is refused, while continuing succeeds and starts a game.
            Assert.StartsWith("error", Host.Execute("call ABVNewGameManager.ClickExpansion1"));
            Assert.Equal("ok", Host.Execute("call ABVNewGameManager.ClickContinue"));
            var game = StartedGame();
            // In a base game EarnFarmFieldsLeft and StallStallungLeft are both 4; the owned
            // expansion raises both to 5.
            Assert.Equal(4, game.EarnFarmFieldsLeft);
            Assert.Equal(4, game.StallStallungLeft);
            Assert.Equal(BaseBuildings.OrderBy(b => b), game.AvailableBuildings.OrderBy(b => b));
        }

        [Fact]
        public void TheStoreListsTheProductUnpaidCancelsThePurchaseAndFindsNothingToRestore()
        {
            SceneFixture.Start();
            // The product's picture is in the disk cache (the lookup's second place).
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "iapcache", StoreScene.Expansion1 + ".preview.png"), Png(3, 2));
            LocalGameTests.OpenMenu();
            Assert.Equal("ok", Host.Execute("click Store"));
            Host.Wait(1);

            var entry = Entries().Single();
            Assert.Equal("Expansion", entry.Title.text);
            // Width 3 matches the Png(3, 2) header written to the cache, so the picture was loaded
            // from that file.
            Assert.Equal(3, entry.Image.texture.width);
            Assert.True(entry.BuyButton.gameObject.activeInHierarchy);
            Assert.False(entry.OwnedMark.activeSelf);

            // Objects are addressed by '#' plus their instance id; the purchase is not paid here,
            // so the entry reports the cancellation.
            Host.Execute("click #" + entry.BuyButton.gameObject.GetInstanceID());
            Assert.Equal("UserCancelled", entry.Message.text);

            var store = DLCManagerBase<Game, Player, Statistics>.Instance;
            Host.Execute("click #" + store.restoreButton.gameObject.GetInstanceID());
            Assert.Contains("NothingToRestore", store.StatusText.text);
            // The restore found nothing, so no product is owned and the buy button stays.
            Assert.Empty(Owned());
            Assert.True(Entries().Single().BuyButton.gameObject.activeInHierarchy);
        }

        [Fact]
        public void WithTheExpansionOwnedItsBoxTogglesAndItsGameHasAllItsBuildingsAndTheLargerFarm()
        {
            // The returned object holds the ownership mark and is disposed when the block ends,
            // after the test's assertions.
            using (BillingService.MarkOwnedForTest(StoreScene.Expansion1))
            {
                SceneFixture.Start();
                LocalGameTests.OpenMenu();
                Host.Execute("click LocalGame");
                Host.Wait(1);
                Assert.True(Active("Expansion1CheckBox"));
                Assert.False(Active("Expansion1PurchaseText"));

                // Three clicks: on, off, then on again, so the expansion is selected when the game
                // starts.
                Host.Execute("click Expansion1Button");
                Assert.True(Active("Expansion1Checkmark"));
                Host.Execute("click Expansion1Button");
                Assert.False(Active("Expansion1Checkmark"));
                Host.Execute("click Expansion1Button");

                Host.Execute("click ContinueNewGame");
                var game = StartedGame();
                // 5 instead of the base game's 4, and every expansion building on top of the base
                // four.
                Assert.Equal(5, game.EarnFarmFieldsLeft);
                Assert.Equal(5, game.StallStallungLeft);
                Assert.Equal(BaseBuildings.Length + Expansion.Count, game.AvailableBuildings.Count);
            }
        }

        [Fact]
        public void WithTheExpansionOwnedTheCustomPanelCountsToFourAndItsGameHasTheChosenBuildings()
        {
            using (BillingService.MarkOwnedForTest(StoreScene.Expansion1))
            {
                SceneFixture.Start();
                LocalGameTests.OpenMenu();
                Host.Execute("click TwoPlayers");
                Host.Wait(1);
                Host.Execute("click CustomButton");
                Host.Wait(1);
                var amount = Host.Find("CustomSelectedAmount").GetComponent<Text>();
                // The first four active building buttons of the custom panel; their GameObject
                // names are parsed as BuildingType further down.
                var buttons = UnityEngine.Object.FindObjectsOfType<SpecialBuildingChoiceButton>()
                    .Where(b => b.gameObject.activeInHierarchy && b.transform.parent.name == "CustomPanel").Take(4).ToList();
                Assert.Equal(4, buttons.Count);

                // Three picks show 3 in red; the fourth reaches the required 4 and turns the count
                // green.
                foreach (var button in buttons.Take(3))
                {
                    Host.Execute("click #" + button.gameObject.GetInstanceID());
                }
                Assert.Equal("3", amount.text);
                Assert.Equal(Color.red, amount.color);
                Host.Execute("click #" + buttons[3].gameObject.GetInstanceID());
                Assert.Equal("4", amount.text);
                Assert.Equal(Color.green, amount.color);

                Host.Execute("click CloseCustom");
                Host.Wait(1);
                Assert.False(Active("CustomPanel"));
                // Closing the panel keeps the custom selection checked.
                Assert.True(Active("CustomCheckmark"));
                Host.Execute("click ContinueNewGame");
                var game = StartedGame();
                Assert.Equal(5, game.EarnFarmFieldsLeft);
                // Enum.Parse throws if a button's name is not a BuildingType member, which fails
                // the test.
                var chosen = buttons.Select(b => (BuildingType)Enum.Parse(typeof(BuildingType), b.name));
                Assert.Equal(BaseBuildings.Concat(chosen).OrderBy(b => b), game.AvailableBuildings.OrderBy(b => b));
            }
        }

        [Fact]
        public void StartingALocalGameSendsTheAnalyticsEventOnlyOnceTheNetIsVerified()
        {
            // The server comes up after the client's check of its address has failed: the game
            // started then sends nothing.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port; stopping the listener at once leaves an
            // address where nothing answers.
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            OnlineServer.StartScene(url);
            // The first scene start fails its check against that address and reports Offline.
            Assert.True(OnlineServer.RunUntil(() => InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.Offline, 10f));
            using (var server = new OnlineServer(url))
            {
                StartLocalGameFromTheMenu();
                // RunUntil returns false when the condition does not hold within the time, so no
                // event arrives within 2 seconds.
                Assert.False(OnlineServer.RunUntil(() => server.Read(s => s.Events.Count) > 0, 2f));

                // Restarting the scene with the server now listening lets the check pass and
                // report NetVerified.
                OnlineServer.StartScene(server.Url);
                Assert.True(OnlineServer.RunUntil(() => InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified, 10f));
                StartLocalGameFromTheMenu();
                Assert.True(OnlineServer.RunUntil(() => server.Read(s => s.Events.Count) > 0, 10f));
                // Single also proves exactly one event was sent, for the second game only.
                var sent = server.Read(s => s.Events.Single());
                Assert.Equal("ABVGameCreatedEvent", sent.Key);
                Assert.Equal(AnalyticsManager.GetDeviceId(), (string)sent.Value["DeviceId"]);
                // Nothing is owned, so the event records a game without the expansion.
                Assert.False((bool)sent.Value["Expansion1"]);
            }
        }

        private static void StartLocalGameFromTheMenu()
        {
            LocalGameTests.OpenMenu();
            Host.Execute("click LocalGame");
            Host.Wait(1);
            Assert.Equal("ok", Host.Execute("click ContinueNewGame"));
        }

        /// <summary>
        /// True when Host.Find returns an object of that name; the tests read null as not shown.
        /// </summary>
        private static bool Active(string name)
        {
            return Host.Find(name) != null;
        }

        private static List<ABVDLC> Entries()
        {
            // Only entries in the active hierarchy count, so closing the store brings the count to
            // zero.
            return UnityEngine.Object.FindObjectsOfType<ABVDLC>().Where(e => e.gameObject.activeInHierarchy).ToList();
        }

        private static List<IAPProduct> Owned()
        {
            List<IAPProduct> owned = null;
            // owned is set in the Done callback; the method returns whatever it holds at that
            // moment, null if the callback has not run.
            IAPStore.Instance.MyOfflineIAPS().Done(result => owned = result.OwnedProducts());
            return owned;
        }

        /// <summary>The game the menu has started, once it is the current game.</summary>
        private static Game StartedGame()
        {
            var holder = GameHolderBase<Game, Player, Statistics>.Instance;
            // Waits up to 10 seconds for the holder to report a current game before reading its
            // data.
            Assert.True(OnlineServer.RunUntil(() => holder.GetCurrentGameData() != null, 10f));
            return holder.GetCurrentGameData().Data;
        }

        /// <summary>The start of a PNG image of that size (its signature and header chunk).</summary>
        private static byte[] Png(int width, int height)
        {
            // 33 bytes; the entries after the two sizes stay zero.
            var bytes = new byte[33];
            new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(bytes, 0);
            // BitConverter yields little-endian bytes on little-endian hosts; reversed, a width of
            // 3 becomes 00 00 00 03 at offsets 16 to 19, and the height follows at 20.
            BitConverter.GetBytes(width).Reverse().ToArray().CopyTo(bytes, 16);
            BitConverter.GetBytes(height).Reverse().ToArray().CopyTo(bytes, 20);
            return bytes;
        }
    }
}
