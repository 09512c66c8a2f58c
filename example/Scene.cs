using System.Linq;
using Assets.Scripts.Commands.Displays;
using Assets.Scripts.GameScreen;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the game's scene holds: one object per manager with its component, and the inspector
    /// values the code reads and has no usable default for. Prefabs sit under an inactive holder,
    /// as assets that are not part of the running scene.
    /// </summary>
    public static class Scene
    {
        /// <summary>The server address setting (`--server URL` or ABV_SERVER).</summary>
        public static string ServerUrl;

        /// <summary>
        /// The connection manager's debug GUI: off as the scene holds it, on with `--debug-gui` or
        /// ABV_DEBUG_GUI=1.
        /// </summary>
        public static bool ShowDebugGui;

        public static void Build()
        {
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);

            new GameObject("TrashMan").AddComponent<TrashMan>();

            var camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>().orthographic = true;
            camera.AddComponent<AspectToSizeFitter>();

            BuildVillageLife(prefabs.transform);
            BuildServices(prefabs.transform);
            var intro = BuildIntro();
            var menu = BuildMenu(prefabs.transform);
            var game = BuildGameScreen(prefabs.transform);
            BuildTransitions(intro, menu, game);
            TutorialScene.Build();
            LeaveScene.Build();
            GameChatScene.Build();
        }

        /// <summary>
        /// The managers without a screen of their own: game data, messages, AI, sound, settings,
        /// the connection to the server and the panels shown above every screen.
        /// </summary>
        private static void BuildServices(Transform prefabs)
        {
            Add<GameHolder>("GameHolder");
            Add<MessageManager>("MessageManager");
            Add<SoundManager>("SoundManager");
            Add<ParameterHolder>("ParameterHolder");
            Add<OptionsManager>("OptionsManager");
            var replay = Add<ReplayManager>("ReplayManager");
            replay.Controls = Child("Controls", replay.transform);
            replay.Controls.SetActive(false);
            Add<ProfilePicsRepo>("ProfilePicsRepo");
            Add<ServerTimeHolder>("ServerTimeHolder");
            Add<AccountInformationHolder>("AccountInformationHolder");
            Add<ddNetIdentityManager>("IdentityManager");
            Add<WebServiceHelper>("WebServiceHelper").ServerUrl = ServerUrl;
            var lp = Add<LPManager>("LPManager");
            lp.CurrentBundleVersion = 1;
            lp.CurrentddNetVersion = 1;
            lp.CurrentGameIsLocal = false;
            var sr = Add<SRManager>("SRManager");
            sr.HubCallTimeout = 30;
            sr.HubCallRetries = 2;
            sr.HubCallRetryWaitTime = 2;
            sr.ShowDebugGui = ShowDebugGui;
            Add<ChatThreadsManager>("ChatThreadsManager");
            Add<ProfileRepo>("ProfileRepo");
            Add<ScoresManager>("ScoresManager");
            Add<GameOverlaysManager>("GameOverlaysManager");
            Add<YesNoActionPanelManager>("YesNoActionPanel");
            Add<LoadingBlockerManager>("LoadingBlocker");
            var top = Add<ABVTopPanelManager>("TopPanel");
            top.VictoryButton = Child("VictoryButton", top.transform);
            Wire(top.VictoryButton.AddComponent<Button>(), top, "VictoryClicked");
            Wire(Child("MatchMakerButton", top.transform).AddComponent<Button>(), top, "MatchMakerClicked");
            Add<TutorialMenuManager>("TutorialMenu");
            var overlay = Add<TutorialScreenManager>("TutorialScreen");
            overlay.gameObject.AddComponent<zfUGUITweener>();
            // Shown by an overdue turn and by the tutorial; the panel itself once the intro is left.
            Host.HideAfterStart(top.gameObject, top.VictoryButton, overlay.gameObject);

            // The AI opponents: the tutorial's template AI first, the playing AI where the holder's
            // default selection (4) points.
            var ais = new[] { "TemplateAI", "TestAI", "TestAI", "HannoAI", "HannoAI" }.Select((name, i) =>
            {
                var ai = new GameObject(name + i);
                ai.transform.SetParent(prefabs);
                if (i == 0) ai.AddComponent<TemplateAIObject>().Templates = new[] { TutorialOpponent };
                else if (name == "TestAI") ai.AddComponent<TestAIObject>();
                else ai.AddComponent<HannoAIObject>();
                return ai;
            }).ToArray();
            Add<AIHolder>("AIHolder").AIPrefabs = ais;

            StoreScene.Build(prefabs, ServerUrl);
            OnlineGamesScene.Build(prefabs, out runningPage, out matchmakingPage);
            AccountScene.Build();
        }

        /// <summary>The tutorial opponent's moves: fields the tutorial never asks the player to take.</summary>
        private const string TutorialOpponent = "HorseSheep\nFortress\nSpecialBuilding";

        private static GameObject mainMenu, newGamePage, storePage, runningPage, matchmakingPage, profilePage;

        /// <summary>The first screen: the product logo and a click to continue.</summary>
        private static ABVIntroManager BuildIntro()
        {
            var intro = Add<ABVIntroManager>("Intro");
            intro.ProductLogo = Child("ProductLogo", intro.transform).AddComponent<CanvasGroup>();
            intro.MenuMask = Child("MenuMask", intro.transform);
            intro.MenuMask.SetActive(false);
            Wire(Child("Continue", intro.transform).AddComponent<Button>(), intro, "ContinueClicked");
            return intro;
        }

        /// <summary>The menu: its backgrounds and the main page with the ways into a game.</summary>
        private static MenuManager BuildMenu(Transform prefabs)
        {
            var menu = Add<MenuManager>("Menu");
            menu.AdditionalBackgrounds = Child("AdditionalBackgrounds", menu.transform);
            var main = Child("MainMenu", menu.transform);
            main.SetActive(false);
            mainMenu = main;
            var newGame = Object.FindObjectOfType<NewGameManager>();
            Wire(Child("LocalGame", main.transform).AddComponent<Button>(), newGame, "LocalClicked");
            Wire(Child("TwoPlayers", main.transform).AddComponent<Button>(), newGame, "CustomClicked");
            Wire(Child("RunningGames", main.transform).AddComponent<Button>(), menu, "RunningClicked");
            Wire(Child("Store", main.transform).AddComponent<Button>(), menu, "DLCClicked");
            Wire(Child("Profile", main.transform).AddComponent<Button>(), Object.FindObjectOfType<ProfileManagerBase>(), "ProfileClicked");
            Wire(Child("ContinueNewGame", newGame.transform).AddComponent<Button>(), newGame, "ClickContinue");
            newGamePage = newGame.gameObject;
            storePage = Object.FindObjectsOfType<Component>().First(c => c.GetType().Name == "ABVDLCManager").gameObject;
            Wire(Child("StoreBack", storePage.transform).AddComponent<Button>(), menu, "FullyLoaded", true);
            Wire(Child("MatchmakingBack", matchmakingPage.transform).AddComponent<Button>(), menu, "FullyLoaded", true);
            Wire(Child("RunningGamesBack", runningPage.transform).AddComponent<Button>(), menu, "FullyLoaded", true);
            profilePage = Object.FindObjectOfType<ProfileManagerBase>().gameObject;
            Wire(Child("ProfileBack", profilePage.transform).AddComponent<Button>(), menu, "FullyLoaded", true);
            // The menu's pages wake with the scene and stay hidden until their transitions show them.
            Host.HideAfterStart(newGamePage, storePage, runningPage, matchmakingPage, profilePage);
            return menu;
        }

        /// <summary>
        /// The game screen: its manager, and under its additional canvas the farms, the village and
        /// the panels of a running game; the end screen.
        /// </summary>
        private static MainGameScreenManager BuildGameScreen(Transform prefabs)
        {
            var game = Add<MainGameScreenManager>("GameScreen");
            game.AdditionalCanvas = Child("AdditionalCanvas", game.transform);
            Add<MovementLayerManager>("MovementLayer");
            FarmScene.Build(game.AdditionalCanvas.transform, prefabs, game);
            var next = Child("GoToNextGame", game.AdditionalCanvas.transform).AddComponent<GoToNextGameManager>();
            Wire(next.gameObject.AddComponent<Button>(), next, "Clicked");
            // The view buttons: each farm's button shows that farm, its village button the village;
            // each side's player picture opens that player's small profile.
            foreach (var side in new[] { "left", "right" })
            {
                var index = side == "left" ? 0 : 1;
                var farm = Child(side + "PlayerFarmButton", game.AdditionalCanvas.transform).AddComponent<Button>();
                Wire(farm, game, "GoToFarmClicked", index);
                Host.Set(game, side + "PlayerFarmButton", farm);
                var village = Child(side + "PlayerVillageButton", game.AdditionalCanvas.transform).AddComponent<Button>();
                Wire(village, game, "GoToVillageClicked");
                Host.Set(game, side + "PlayerVillageButton", village);
                Wire(Child(side + "PlayerProfile", game.AdditionalCanvas.transform).AddComponent<Button>(), game, "SmallProfileClicked", index);
            }
            var end = Add<EndGameScreenManager>("EndGameScreen");
            end.gameObject.AddComponent<zfUGUITweener>();
            foreach (var (field, handler) in new[] { ("RateButton", "RateUsClicked"), ("ShowBoardButton", "ShowBoardClicked"), ("HideBoardButton", "HideBoardClicked") })
            {
                var button = Child(field, end.transform).AddComponent<Button>();
                Wire(button, end, handler);
                Host.Set(end, field, button);
            }
            // Shown when a game ends.
            Host.HideAfterStart(end.gameObject);
            foreach (var side in new[] { "playerOne", "playerTwo" })
            {
                Host.Set(end, side + "RankImages", Enumerable.Range(0, AccountScene.Ranks)
                    .Select(rank => Child(side + "Rank" + rank, end.transform).AddComponent<Image>()).ToArray());
            }
            return game;
        }

        /// <summary>
        /// The screen changes the code asks for by name, with what each shows and hides.
        /// </summary>
        private static void BuildTransitions(ABVIntroManager intro, MenuManager menu, MainGameScreenManager game)
        {
            var transitions = Add<zfTransitionQueueManager>("Transitions");
            transitions.gameObject.AddComponent<Canvas>();
            var main = mainMenu;
            var newGame = newGamePage;
            var store = storePage;
            var left = game.LeftPlayArea.gameObject;
            var right = game.RightPlayArea.gameObject;
            var village = Object.FindObjectOfType<DorfManager>().gameObject;
            var end = Object.FindObjectOfType<EndGameScreenManager>().gameObject;
            var smallProfile = Object.FindObjectOfType<SmallProfileManager>().Panel;
            transitions.Transitions = new[]
            {
                Transition("ExitSideBars", new[] { Object.FindObjectOfType<TopPanelManager>().gameObject }, new[] { intro.gameObject }),
                Transition("EnterMenu", new[] { main }, new[] { newGame, store, runningPage, matchmakingPage, profilePage }),
                Transition("EnterProfile", new[] { profilePage }, new[] { newGame, store, runningPage, matchmakingPage }),
                Transition("MenuToCustomSetup", new[] { newGame }, new[] { main }),
                Transition("MenuToDLC", new[] { store }, new[] { main, newGame }),
                Transition("MenuToRunning", new[] { runningPage }, new[] { main, newGame, store }),
                Transition("EnterMatchmakingSelect", new[] { matchmakingPage }, new[] { main, newGame, store, runningPage }),
                Transition("ToLoadingScreen", new GameObject[0], new[] { main, newGame, store, runningPage, matchmakingPage, profilePage, end, smallProfile }),
                // The game screen's camera: one farm or the village in view.
                Transition("ToLeftFarm", new[] { left }, new[] { village, right }),
                Transition("ToRightFarm", new[] { right }, new[] { village, left }),
                Transition("ToVillage", new[] { village }, new[] { left, right }),
            };
        }

        private static zfTransitionQueueManager.Transition Transition(string name, GameObject[] show, GameObject[] hide)
        {
            return new zfTransitionQueueManager.Transition { Name = name, Duration = 0.5f, Show = show, Hide = hide };
        }

        /// <summary>
        /// The decorative life of the village: drifting clouds, carts on the street in both
        /// directions, and a puff of chimney smoke that removes itself.
        /// </summary>
        private static void BuildVillageLife(Transform prefabs)
        {
            var cloud = new GameObject("Cloud");
            cloud.transform.SetParent(prefabs);
            var clouds = new GameObject("Clouds").AddComponent<CloudGenerator>();
            clouds.transform.position = new Vector3(-12, 0, 0);
            clouds.Clouds = new[] { cloud };
            clouds.MinSpawnY = 2;
            clouds.MaxSpawnY = 4;
            clouds.MaxX = 24;
            clouds.MinSpeed = 0.5f;
            clouds.MaxSpeed = 1.5f;
            clouds.MinScale = 0.8f;
            clouds.MaxScale = 1.2f;

            var cart = new GameObject("Cart");
            cart.transform.SetParent(prefabs);
            var follower = cart.AddComponent<StreetFollower>();
            Host.Set(follower, "Speed", 4f);
            Host.Set(follower, "Cyclelength", 1f);
            Host.Set(follower, "Cycleheight", 0.1f);
            foreach (var forward in new[] { true, false })
            {
                var spawner = new GameObject(forward ? "Street (east)" : "Street (west)").AddComponent<StreetObjectSpawner>();
                spawner.transform.position = new Vector3(forward ? -8 : 8, -3, 0);
                Host.Set(spawner, "minTimeForObject", 1f);
                Host.Set(spawner, "maxTimeForObject", 3f);
                Host.Set(spawner, "streetFollowers", new[] { follower });
                Host.Set(spawner, "Forward", forward);
            }

            // The scene's value is in place before the smoke is enabled.
            var smoke = new GameObject("Chimney Smoke");
            smoke.SetActive(false);
            smoke.AddComponent<SelfDespawn>().lifeTime = 3f;
            smoke.SetActive(true);
        }

        private static T Add<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        internal static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go;
        }

        /// <summary>
        /// A scene button wired to a public method of a script or an object, with its one optional
        /// literal argument: the button's persistent listener, which goes with the button when it
        /// is copied.
        /// </summary>
        internal static void Wire(Button button, Object target, string method, object argument = null)
        {
            button.onClick.AddPersistentListener(target, method, argument);
        }
    }
}
