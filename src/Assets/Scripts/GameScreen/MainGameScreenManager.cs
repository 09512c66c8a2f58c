/*
 * Drives the in-game screen of a two-player farm game. InitGameScreen seats the players on a left
 * and a right side, rebuilds both farm boards from the stored game data and loads the chat; later
 * calls change a board or open placement and choice panels. Each board change first plays a
 * transition to the owner's farm through GoToFarm and runs when that promise resolves, except
 * while the initializing flag is set, when it runs at once and silently. DirectionToGuid and
 * GuidToPlayAreas, filled during initialization, route every later call to a side, and
 * InteractionType gates manual view switching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GameScreen;
using UnityEngine.UI;
using UnityEngine;

using ddNet.Logic.ABV.Model;
using Promises;
using GalleLix.Util;
using _GarvoVoLibs;
using Assets._GarvoVoLibs.Net;
using UnifiedIO;
using I2.Loc;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.BaseLogic.BaseModel;

namespace Assets.Scripts.GameScreen
{
    /// <summary>
    /// Other managers reach the single instance through the singleton base, the same way this class
    /// reaches theirs.
    /// </summary>
    public class MainGameScreenManager : zfMonoBehaviourSingleton<MainGameScreenManager>
    {
        public GameObject AdditionalCanvas;

        /// <summary>
        /// Read by GoToFarmClicked and GoToVillageClicked, which allow manual view switching only
        /// while it is None or Worker, or once the game has ended. DisplayWorkerPhase sets Worker
        /// for remote players and reloads, InteractionMoveStallOrThrough sets MoveStallOrThrough,
        /// and DisplayMoveStallTrough sets it back to None.
        /// </summary>
        public InteractionType InteractionType;
        /// <summary>
        /// While true, DisplayWorkerPhase, DisplayActionDone, the placement interactions,
        /// InteractionPayWoodOrStone and InteractionPlayerChooseAnimal skip their panels and
        /// resolve or return at once. SurrenderClicked then goes straight to the main menu, and
        /// ShowEndGameScreen does not unlock queued achievements.
        /// </summary>
        public bool Reloading { get; set; }
        /// <summary>
        /// Read only by ShowEndGameScreen, which returns an already resolved promise without
        /// building the end screen while this is set.
        /// </summary>
        public bool SkipAnimations { get; set; }

        /// <summary>
        /// Set by PlaceAnimal and RemoveAnimal as soon as they are called, before any transition.
        /// It is cleared when the vignette move reports completion, or at once in PlaceAnimal
        /// during initialization.
        /// </summary>
        public bool DraggingAnimal;

        /// <summary>
        /// Board views for the two seats. InitGameScreen binds the left-seated player to
        /// LeftPlayArea and the other player to RightPlayArea through GuidToPlayAreas.
        /// </summary>
        public PlayerAreaManager LeftPlayArea;
        public PlayerAreaManager RightPlayArea;

        /// <summary>
        /// HUD panels for the two seats. GetPlayerSideInfo picks one per player id, and
        /// UpdateRessources refreshes both together.
        /// </summary>
        public PlayerSideInfos LeftPlayerInfos;
        public PlayerSideInfos RightPlayerInfos;

        public EndTurnButton EndTurnButton;

        [SerializeField]
        private ActionButton confirmButton;
        [SerializeField]
        private ActionButton undoButton;

        /// <summary>
        /// Each side has a farm button and a village button. After any GoToFarm or GoToVillage call
        /// exactly one button of each pair is active, and Update reads the village button's
        /// activeSelf to tell which farm is on screen.
        /// </summary>
        [SerializeField]
        private Button leftPlayerFarmButton;
        [SerializeField]
        private Button leftPlayerVillageButton;

        [SerializeField]
        private Button rightPlayerFarmButton;
        [SerializeField]
        private Button rightPlayerVillageButton;

        /// <summary>
        /// Slide-in panels driven by the "Enter" and "Exit" transitions. menuShown and chatShown
        /// track their state, and both are reset when a game is initialized.
        /// </summary>
        public zfUGUITweener MenuTweener;
        public zfUGUITweener ChatTweener;

        /// <summary>
        /// Shows the round number. Only UpdateHUDInfos writes it, and only when updaterounddata is
        /// true.
        /// </summary>
        [SerializeField]
        private Text roundIndicator;

        public Button ChatButton;

        /// <summary>
        /// Maps a player id to its seat. InitGameScreen clears and refills it; DirectionToGuid
        /// holds the same pairs in the other direction.
        /// </summary>
        public Dictionary<Guid, BorderDirection> GuidToDirection = new Dictionary<Guid, BorderDirection>();
        /// <summary>
        /// After initialization it holds both the Left and the Right key. GetPlayerSideInfo,
        /// GetPlayerAreaManager, UpdateRessources, TryHUD and SmallProfileClicked index it
        /// directly, so InitGameScreen must have run first, because a missing key makes the
        /// dictionary indexer throw.
        /// </summary>
        public Dictionary<BorderDirection, Guid> DirectionToGuid = new Dictionary<BorderDirection, Guid>();
        /// <summary>
        /// Player id to board. Every board and interaction method looks the player up here, so an
        /// id outside the current game throws KeyNotFoundException before anything is shown.
        /// </summary>
        public Dictionary<Guid, PlayerAreaManager> GuidToPlayAreas = new Dictionary<Guid, PlayerAreaManager>();

        private bool menuShown = false;
        private bool chatShown = false;
        /// <summary>
        /// True only while InitGameScreen rebuilds the boards. While it is set, the board methods
        /// apply their change immediately, with no farm transition, no sound and no flying
        /// vignette.
        /// </summary>
        private bool initializing = false;

        /// <summary>
        /// Set by InitGameScreen. While true, the view-switch buttons only work at the tutorial
        /// steps that expect them, and the menu hides or shows the tutorial HUD particles.
        /// </summary>
        public bool InTutorial = false;


        /// <summary>
        /// Unity calls Start once before the first frame. Switching the object off keeps the screen
        /// hidden until another component activates it.
        /// </summary>
        public void Start()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Resets the screen and rebuilds it for game gameid from the game holder's stored data.
        /// The returned promise is resolved before the method returns, once the boards are built
        /// and the HUD is refreshed. Profile pictures and chat history arrive later through their
        /// own promises.
        /// </summary>
        public Promise InitGameScreen(bool reload, bool tutorial, Guid gameid)
        {
            // Only a fresh start turns the replay controls off; a reload leaves them as they are.
            if (!reload)
                zfMonoBehaviourSingleton<ReplayManager>.Instance.ToggleControls(false);

            var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[gameid];
            // Tutorial uses speed 0. A Normal game whose turn time is under 30 minutes uses 3, and
            // longer Normal games and every other game type use -1. A 10-minute turn gives
            // TotalMinutes 10, so 3; a 24-hour turn gives 1440, so -1.
            if (tutorial)
            {
                OptionsManager.Instance.SetSpeed(0);
            }
            else
            {
                if (gameData.Data.MetaGameInfos.GameType == GameType.Normal)
                {
                    if (gameData.Data.MetaGameInfos.TimeForTurn.TotalMinutes < 30)
                        OptionsManager.Instance.SetSpeed(3);
                    else
                    {
                        OptionsManager.Instance.SetSpeed(-1);
                    }
                }
                else
                {
                    OptionsManager.Instance.SetSpeed(-1);
                }
            }

            zfMonoBehaviourSingleton<TopPanelManager>._.ChangeState(GameState.InGame);

            // DirectionToGuid is not cleared, because each branch below writes both of its keys.
            this.GuidToDirection.Clear();

            //Reset scenario
            zfMonoBehaviourSingleton<AnimalZoneManager>.Instance.HideAll();
            zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Hide();
            zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.DisableAnims();

            GoToVillage();

            // InTutorial and initializing are set before any board is built, so every Add and
            // Place call further down takes the immediate path.
            this.InTutorial = tutorial;
            this.initializing = true;
            zfMonoBehaviourSingleton<WorkerPlacementManager>.Instance.Clear();

            // The action buttons start hidden. DisplayActionDone, ShowEndTurn, ShowConfirmAction
            // and ShowUndoAction bring them back.
            EndTurnButton.gameObject.SetActive(false);
            confirmButton.gameObject.SetActive(false);
            undoButton.gameObject.SetActive(false);

            var d = new Deferred();
            zfMonoBehaviourSingleton<DorfManager>.Instance.UpdateInfo(gameData.Data);
            // The local player is always seated left. If player one is local, player one goes
            // left. Otherwise, if player two is local, player two goes left and player one right.
            // With no local player at all, player one goes left.
            if (gameData.LocalPlayers.Contains(gameData.Data.PlayerOneID))
            {
                this.DirectionToGuid[BorderDirection.Left] = gameData.Data.PlayerOneID;
                this.DirectionToGuid[BorderDirection.Right] = gameData.Data.PlayerTwoID;

                this.GuidToDirection[gameData.Data.PlayerOneID] = BorderDirection.Left;
                this.GuidToDirection[gameData.Data.PlayerTwoID] = BorderDirection.Right;
            }
            else if (gameData.LocalPlayers.Contains(gameData.Data.PlayerTwoID))
            {
                this.DirectionToGuid[BorderDirection.Right] = gameData.Data.PlayerOneID;
                this.DirectionToGuid[BorderDirection.Left] = gameData.Data.PlayerTwoID;

                this.GuidToDirection[gameData.Data.PlayerOneID] = BorderDirection.Right;
                this.GuidToDirection[gameData.Data.PlayerTwoID] = BorderDirection.Left;
            }
            else
            {
                this.DirectionToGuid[BorderDirection.Left] = gameData.Data.PlayerOneID;
                this.DirectionToGuid[BorderDirection.Right] = gameData.Data.PlayerTwoID;

                this.GuidToDirection[gameData.Data.PlayerOneID] = BorderDirection.Left;
                this.GuidToDirection[gameData.Data.PlayerTwoID] = BorderDirection.Right;
            }

            // p1 and p2 mean the left and right seats, not player one and player two. When only
            // player two is local, p1 is player two.
            var p1 = gameData.Data.Players[DirectionToGuid[BorderDirection.Left]];
            var p2 = gameData.Data.Players[DirectionToGuid[BorderDirection.Right]];

            // Both pictures load asynchronously. Each texture is set from the second item of the
            // result whenever it arrives, possibly after this method has returned.
            ProfilePicsRepo.Instance.GetProfilePic(p1.ImageUrl)
                .Done(result =>
                    {
                        LeftPlayerInfos.PlayerProfileImage.texture = result.Item2;
                        
                    });
            ProfilePicsRepo.Instance.GetProfilePic(p2.ImageUrl)
                .Done(result =>
                {
                    RightPlayerInfos.PlayerProfileImage.texture = result.Item2;
                });
            GoToVillage();
            // Both side panels are sent out, and their flags are reset so the next click opens
            // them again.
            MenuTweener.StartTransition("Exit");
            ChatTweener.StartTransition("Exit");
            this.menuShown = this.chatShown = false;
            // Cleared before refilling, so ids from a previous game no longer resolve to a board.
            this.GuidToPlayAreas.Clear();
            this.GuidToPlayAreas[p1.Id] = this.LeftPlayArea;
            this.GuidToPlayAreas[p2.Id] = this.RightPlayArea;

            // ff is the field across the first top field's Top border, and ff2 is the field across
            // ff's Top border, giving three stacked fields. The Left border id of each of the
            // three becomes the list handed to Setup.
            var ff = p1.Farm.FarmFieldBorders[p1.Farm.FirstTopField().FarmFieldBorders[BorderDirection.Top]].GetOtherFarmField(p1.Farm.FirstTopField(), p1.Farm.FarmFields);
            var ff2 = p1.Farm.FarmFieldBorders[ff.FarmFieldBorders[BorderDirection.Top]].GetOtherFarmField(ff, p1.Farm.FarmFields);

            var idsArea = new int[] { p1.Farm.FirstTopField().FarmFieldBorders[BorderDirection.Left], ff.FarmFieldBorders[BorderDirection.Left], ff2.FarmFieldBorders[BorderDirection.Left] };
            
            LeftPlayArea.Setup(idsArea);

            // Walks across the farm to the right, adding each column through AddFieldRow with
            // direction Right, the starting column included. The walk ends when GetOtherFarmField
            // yields null at the edge.
            var topfield = p1.Farm.FirstTopField();
            while (topfield != null)
            {
                this.AddFieldRow(p1.Id, topfield, BorderDirection.Right);
                topfield = p1.Farm.FarmFieldBorders[topfield.FarmFieldBorders[BorderDirection.Right]].GetOtherFarmField(topfield, p1.Farm.FarmFields);
            }


            // Starts one step left of the first top field, so the starting column is not added
            // twice, then walks left until GetOtherFarmField yields null.
            topfield = p1.Farm.FarmFieldBorders[p1.Farm.FirstTopField().FarmFieldBorders[BorderDirection.Left]].GetOtherFarmField(p1.Farm.FirstTopField(), p1.Farm.FarmFields);
            while (topfield != null)
            {
                this.AddFieldRow(p1.Id, topfield, BorderDirection.Left);
                topfield = p1.Farm.FarmFieldBorders[topfield.FarmFieldBorders[BorderDirection.Left]].GetOtherFarmField(topfield, p1.Farm.FarmFields);
            }

            // Same layout steps for the right seat's board, using p2's farm.
            ff = p2.Farm.FarmFieldBorders[p2.Farm.FirstTopField().FarmFieldBorders[BorderDirection.Top]].GetOtherFarmField(p2.Farm.FirstTopField(), p2.Farm.FarmFields);
            ff2 = p2.Farm.FarmFieldBorders[ff.FarmFieldBorders[BorderDirection.Top]].GetOtherFarmField(ff, p2.Farm.FarmFields);

            idsArea = new int[] { p2.Farm.FirstTopField().FarmFieldBorders[BorderDirection.Left], ff.FarmFieldBorders[BorderDirection.Left], ff2.FarmFieldBorders[BorderDirection.Left] };
            
            RightPlayArea.Setup(idsArea);

            topfield = p2.Farm.FirstTopField();
            while (topfield != null)
            {
                this.AddFieldRow(p2.Id, topfield, BorderDirection.Right);
                topfield = p2.Farm.FarmFieldBorders[topfield.FarmFieldBorders[BorderDirection.Right]].GetOtherFarmField(topfield, p2.Farm.FarmFields);
            }


            topfield = p2.Farm.FarmFieldBorders[p2.Farm.FirstTopField().FarmFieldBorders[BorderDirection.Left]].GetOtherFarmField(p2.Farm.FirstTopField(), p2.Farm.FarmFields);
            while (topfield != null)
            {
                this.AddFieldRow(p2.Id, topfield, BorderDirection.Left);
                topfield = p2.Farm.FarmFieldBorders[topfield.FarmFieldBorders[BorderDirection.Left]].GetOtherFarmField(topfield, p2.Farm.FarmFields);
            }

            //Init bord and buildings
            foreach (var farmfield in p1.Farm.FarmFields)
            {
                // Fields with EmptyFarm get no building object. Any other building is placed
                // immediately, because initializing is still set.
                if (farmfield.Value.Building != BuildingType.EmptyFarm)
                    this.AddBuildingToField(p1.Id, farmfield.Value, farmfield.Value.Building, true);

                // The trough flag is per field, so each trough is added with a one-element id
                // list.
                if (farmfield.Value.FutterTrog)
                {
                    this.AddFutterTrogToField(p1.Id, new List<int>() { farmfield.Key });
                }

                // Each entry maps an animal type to its count on this field. During initialization
                // PlaceAnimal only refreshes the HUD and resolves, with no vignette flight.
                foreach (var animal in farmfield.Value.CurrentAnimalsPresent)
                {
                    this.PlaceAnimal(p1.Id, animal.Key, farmfield.Key, animal.Value);
                }
            }

            // Only occupied borders get a fence. Each call also reactivates row raycasts and
            // refreshes the HUD without the round text.
            foreach (var borders in p1.Farm.FarmFieldBorders)
            {
                if (borders.Value.Occupied)
                {
                    this.AddBordersToField(p1.Id, new List<int> { borders.Key });
                }
            }

            foreach (var farmfield in p2.Farm.FarmFields)
            {
                if (farmfield.Value.Building != BuildingType.EmptyFarm)
                    this.AddBuildingToField(p2.Id, farmfield.Value, farmfield.Value.Building, true);

                if (farmfield.Value.FutterTrog)
                {
                    this.AddFutterTrogToField(p2.Id, new List<int>() { farmfield.Key });
                }

                foreach (var animal in farmfield.Value.CurrentAnimalsPresent)
                {
                    this.PlaceAnimal(p2.Id, animal.Key, farmfield.Key, animal.Value);
                }
            }
            foreach (var borders in p2.Farm.FarmFieldBorders)
            {

                if (borders.Value.Occupied)
                {
                    this.AddBordersToField(p2.Id, new List<int> { borders.Key });
                }
            }

            zfMonoBehaviourSingleton<GoToNextGameManager>.Instance.UpdateData();

            // Resolving here means the returned promise is already settled when a caller attaches
            // to it. The steps below still run before the method returns.
            d.Resolve();

            // Passing true also writes the round label, which the board calls above skip by
            // passing false.
            this.UpdateHUDInfos(true);

            // Cleared only after every board call above, so none of them queued a farm transition
            // or played a sound. Later calls animate normally.
            initializing = false;

            // Chat is set up only for a non-local game with at least one local player. playerindex
            // is 0 when that player is player one and 1 otherwise.
            if (gameData.LocalPlayers.Count > 0)
            {
                if (!gameData.IsLocal)
                {
                    var playerindex = 0;
                    if (gameData.Data.PlayerOneID != gameData.LocalPlayers[0])
                    {
                        playerindex = 1;
                    }
                    GameChatManager.Instance.Setup(gameData.Data.Players[gameData.LocalPlayers[0]].Name, gameData.Data.Id, playerindex, true, gameData.LocalPlayers[0]);
                    GameChatManager.Instance.Clear();

                    // Messages are added in thread order, with index 0 for player one and 1 for
                    // player two. The last argument is true only for the final message, and only
                    // when a non-local player sent it: with three messages where the opponent sent
                    // the third, only chat == 2 passes true.
                    MessageManager.GameHub.RequestChatThreadForGame(new GuidSignal(gameid))
                        .Done(signal =>
                        {
                            for (var chat = 0; chat < signal.ChatThread.ChatMessages.Count; chat++)
                            {

                                var m = signal.ChatThread.ChatMessages[chat];
                                var player = gameData.Data.Players[m.Sender];
                                var index = 0;
                                if (gameData.Data.PlayerTwoID == player.Id)
                                    index = 1;
                                GameChatManager.Instance.AddChat(m.Message, index,
                                    player.Name,
                                    chat == signal.ChatThread.ChatMessages.Count - 1 && !gameData.LocalPlayers.Contains(m.Sender));
                            }
                        });
                }
            }

            return d.Promise();
        }

        /// <summary>
        /// Spawns a building prefab on a field of the player's board. Outside initialization it
        /// first moves to that player's farm, then plays a construction sound for a remote or AI
        /// player unless the building is a Wohnhuette. During initialization it builds at once.
        /// </summary>
        public void AddBuildingToField(Guid playerID, FarmField farmField, BuildingType buildingType, bool fromscratch = false)
        {
            var playarea = this.GuidToPlayAreas[playerID];

            Action animateAction = () =>
            {
                if (!this.initializing)
                {
                    // The sound plays when the player is not local or is an AI, so a local human's
                    // own building stays silent here.
                    if (!zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().LocalPlayers.Contains(playerID)
                        || zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().AiPlayers.Contains(playerID))
                        if (buildingType != BuildingType.Wohnhuette)
                        {
                            // Random.Range with int bounds excludes the upper bound, so the clip
                            // name is Construction0 or Construction1.
                            SoundManager.Instance.Play("Construction" + UnityEngine.Random.Range(0, 2));
                        }
                }
                var building = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetBuilding(buildingType), Vector3.zero, default(Quaternion));
                // The local scale is copied from the prefab, so the spawned instance matches the
                // prefab's size.
                building.transform.localScale = zfMonoBehaviourSingleton<PrefabHolder>._.GetBuilding(buildingType).transform.localScale;
                // Only a Wohnhuette is placed with fastplace; every other building type passes
                // false.
                var fastplace = buildingType == BuildingType.Wohnhuette;
                playarea.AddBuilding(farmField, building, fastplace, playerID);

                // Animals are redrawn after the building is added, so the board shows them against
                // the new building.
                playarea.UpdateAnimals();
            };

            if (this.initializing)
            {
                animateAction();
            }
            else
            {
                // The board reference decides the transition: the left board uses GoToFarm(0) and
                // any other board GoToFarm(1). The action runs only when that transition's promise
                // resolves.
                if (playarea == LeftPlayArea)
                    this.GoToFarm(0).Done(animateAction);
                else
                    this.GoToFarm(1).Done(animateAction);
            }
        }

        /// <summary>
        /// Adds one column of three fields to a board: the given field plus the two reached by
        /// crossing Top borders, with seven border ids. additiondirection decides which side's
        /// borders are included, and the row is added in that direction.
        /// </summary>
        public void AddFieldRow(Guid playerId, FarmField toprowfarmfield, BorderDirection additiondirection)
        {
            // Returns when no game is current. The same check is repeated inside the action,
            // because the action may run only after the farm transition, by which time EndGame may
            // have set CurrentGameGuid to Guid.Empty.
            if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.CurrentGameGuid == Guid.Empty) return;
            var playerarea = this.GuidToPlayAreas[playerId];
            // The farm is read once at call time and then used by the action after the transition.
            var farm = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.Players[playerId].Farm;
            Action action = () =>
            {
                if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.CurrentGameGuid == Guid.Empty) return;

                if (!this.initializing)
                {
                    if (!zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().LocalPlayers.Contains(playerId)
                        || zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().AiPlayers.Contains(playerId))
                        SoundManager.Instance.Play("Erweiterung");
                }

                // nextff is the field across toprowfarmfield's Top border, and nextff2 the field
                // across nextff's Top border, so idsFarm lists the three fields in that order.
                var nextff = farm.FarmFieldBorders[toprowfarmfield.FarmFieldBorders[BorderDirection.Top]].GetOtherFarmField(toprowfarmfield, farm.FarmFields);
                var nextff2 = farm.FarmFieldBorders[nextff.FarmFieldBorders[BorderDirection.Top]].GetOtherFarmField(nextff, farm.FarmFields);

                var idsFarm = new int[] { toprowfarmfield.Id, nextff.Id, nextff2.Id };
                // Seven border ids: the first field's Bottom border, the Top border of each of the
                // three fields, then each field's border on the additiondirection side. A border
                // id is shared by the two fields it separates, so the starting column's Left
                // borders, given to Setup, are the Right borders of the column to its left, and
                // each vertical border is handed over once.
                var idsBorder = new int[]
                    {
                        toprowfarmfield.FarmFieldBorders[BorderDirection.Bottom],
                        toprowfarmfield.FarmFieldBorders[BorderDirection.Top],
                        nextff.FarmFieldBorders[BorderDirection.Top],
                        nextff2.FarmFieldBorders[BorderDirection.Top],
                        toprowfarmfield.FarmFieldBorders[additiondirection],
                        nextff.FarmFieldBorders[additiondirection],
                        nextff2.FarmFieldBorders[additiondirection]
                    };

                playerarea.AddRow(additiondirection, idsFarm, idsBorder);
            };


            if (this.initializing)
            {
                action();
            }
            else
            {
                if (playerarea == LeftPlayArea)
                    this.GoToFarm(0).Done(action);
            else
                    this.GoToFarm(1).Done(action);
            }
        }

        /// <summary>
        /// Shows fence borders by id on a player's board, then reactivates row raycasts and
        /// refreshes the HUD without the round text. Outside initialization it first moves to the
        /// owner's farm and plays the fence sound for remote or AI players.
        /// </summary>
        public void AddBordersToField(Guid playerId, List<int> selectedBorders)
        {
            var playerarea = this.GuidToPlayAreas[playerId];
            Action animateAction = () =>
            {
                if (!this.initializing)
                {
                    if (!zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().LocalPlayers.Contains(playerId)
                    || zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().AiPlayers.Contains(playerId))
                        SoundManager.Instance.Play("Fence");
                }
                // An empty list adds nothing, but raycasts are still reactivated and the HUD is
                // still refreshed.
                foreach (var border in selectedBorders)
                {
                    playerarea.AddBorder(border);
                }

                playerarea.ActivateRowRaycasts();
                this.UpdateHUDInfos(false);
            };

            if (this.initializing)
            {
                animateAction();
            }
            else
            {
                if (playerarea == LeftPlayArea)
                    this.GoToFarm(0).Done(animateAction);
            else
                    this.GoToFarm(1).Done(animateAction);
            }
        }

        /// <summary>
        /// Adds a trough to each listed field id of the player's board, then refreshes the HUD
        /// without the round text. Outside initialization it first moves to the owner's farm and
        /// plays a sound for remote or AI players.
        /// </summary>
        public void AddFutterTrogToField(Guid playerId, List<int> selectedFieldIds)
        {
            var playerarea = this.GuidToPlayAreas[playerId];
            Action animateAction = () =>
            {
                if (!this.initializing)
                {
                    if (!zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().LocalPlayers.Contains(playerId)
                || zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().AiPlayers.Contains(playerId))
                        SoundManager.Instance.Play("Futtertrog");
                }
                foreach (var field in selectedFieldIds)
                {
                    // The board is looked up again here by player id when the action runs, rather
                    // than using the captured playerarea.
                    this.GuidToPlayAreas[playerId].AddFutterTrog(field, playerId);
                }
                this.UpdateHUDInfos(false);
            };

            if (this.initializing)
            {
                animateAction();
            }
            else
            {
                if (playerarea == LeftPlayArea)
                    this.GoToFarm(0).Done(animateAction);
            else
                    this.GoToFarm(1).Done(animateAction);
            }
        }

        /// <summary>
        /// Adds amount animals of a type to a field. Outside initialization it moves to the owner's
        /// farm, plays the animal's sound and flies the vignettes from the HUD's animal slot to the
        /// field; the promise resolves once the move's callback has refreshed HUD, board, animal
        /// zone and border visibility. During initialization the promise resolves at once.
        /// </summary>
        public Promise PlaceAnimal(Guid playerId, AnimalType animalType, int targetField, int amount)
        {
            var def = new Deferred();
            PlayerAreaManager playerarea = this.GuidToPlayAreas[playerId];
            this.DraggingAnimal = true;
            Action animateAction = () =>
            {
                if (!this.initializing)
                {
                    // Only Cow, Horse, Sheep and Pig have a sound; any other animal type plays
                    // nothing.
                    switch (animalType)
                    {
                        case AnimalType.Cow:
                            SoundManager.Instance.Play("Cow");
                            break;
                        case AnimalType.Horse:
                            SoundManager.Instance.Play("Horse");
                            break;
                        case AnimalType.Sheep:
                            SoundManager.Instance.Play("Sheep");
                            break;
                        case AnimalType.Pig:
                            SoundManager.Instance.Play("Pig");
                            break;
                    }
                }

                var playerhud = this.GetPlayerSideInfo(playerId);
                var playarea = this.GetPlayerAreaManager(playerId);

                var vignette = zfMonoBehaviourSingleton<PrefabHolder>._.GetAnimalVignette(animalType);

                // The flight goes from the HUD slot for this animal type to the field object.
                // targetField is a field id and must be a key of the board's GuidsToFarmFieldGOs.
                var hud = playerhud.GetAnimalTransform(animalType);
                var target = playarea.GuidsToFarmFieldGOs[targetField].transform;

                if (this.initializing)
                {
                    this.DraggingAnimal = false;
                    this.UpdateHUDInfos(false);
                    def.Resolve();
                }
                else
                {
                    // The completion delegate reads the player again from the current game, so the
                    // HUD shows the model as it is when the vignettes land, not as it was when the
                    // call started.
                    zfMonoBehaviourSingleton<ResourceMover>._.MoveToTarget(vignette, amount, hud, target, 0, 1, delegate
                                                                             {
                                                                                 var player = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data.Players[playerId];
                                                                                 this.DraggingAnimal = false;
                                                                                 playerhud.UpdateSpecificAnimal(animalType, amount, player);
                                                                                 playerarea.UpdateAnimals();
                                                                                 zfMonoBehaviourSingleton<AnimalZoneManager>._.UpdateInfo(player);
                                                                                 playerarea.CheckBorderVisibility(player);
                                                                                 def.Resolve();
                                                                             });
                }




            };


            if (this.initializing)
            {
                animateAction();
            }
            else
            {
                if (playerarea == LeftPlayArea)
                    this.GoToFarm(0).Done(animateAction);
            else
                    this.GoToFarm(1).Done(animateAction);
            }
            return def.Promise();
        }

        /// <summary>
        /// Reverse flight of PlaceAnimal: amount vignettes fly from the field to the HUD animal
        /// slot, and the promise resolves when they arrive. There is no initialization shortcut, so
        /// the transition to the owner's farm always plays. The HUD is refreshed before the flight
        /// and not again afterwards here.
        /// </summary>
        public Promise RemoveAnimal(Guid playerId, AnimalType animalType, int targetField, int amount)
        {
            var def = new Deferred();
            PlayerAreaManager playerarea = this.GuidToPlayAreas[playerId];
            this.UpdateHUDInfos(false);
            this.DraggingAnimal = true;
            Action animateAction = () =>
            {
                // The same sound plays for every animal type, and it plays regardless of which
                // player owns the board.
                SoundManager.Instance.Play("EarnRessource");

                var playerhud = this.GetPlayerSideInfo(playerId);
                var playarea = this.GetPlayerAreaManager(playerId);

                var vignette = zfMonoBehaviourSingleton<PrefabHolder>._.GetAnimalVignette(animalType);


                var hud = playerhud.GetAnimalTransform(animalType);
                var source = playarea.GuidsToFarmFieldGOs[targetField].transform;

                zfMonoBehaviourSingleton<ResourceMover>._.MoveToTarget(vignette, amount, source, hud, 0, 1, delegate
                {
                    this.DraggingAnimal = false;
                    def.Resolve();
                });


            };
            if (playerarea == LeftPlayArea)
                this.GoToFarm(0).Done(animateAction);
            else
                this.GoToFarm(1).Done(animateAction);
            return def.Promise();
        }

        /// <summary>
        /// Pushes both seats' player data into their side panels, passing skipanimals on to each
        /// panel. The animal zone is refreshed only when a current player is set and that player is
        /// local.
        /// </summary>
        public void UpdateRessources(bool skipanimals = false)
        {
            var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();


            LeftPlayerInfos.UpdateInfos(game.Data.Players[this.DirectionToGuid[BorderDirection.Left]], skipanimals);

            RightPlayerInfos.UpdateInfos(game.Data.Players[this.DirectionToGuid[BorderDirection.Right]], skipanimals);

            if (game.Data.CurrentPlayer!= Guid.Empty && game.LocalPlayers.Contains(game.Data.CurrentPlayer))
            zfMonoBehaviourSingleton<AnimalZoneManager>._.UpdateInfo(game.Data.Players[game.Data.CurrentPlayer]);
        }

        /// <summary>
        /// Refreshes both side panels, the animals on both boards and, with updaterounddata, the
        /// round label. Everything runs synchronously, so the returned promise is already resolved.
        /// </summary>
        public Promise UpdateHUDInfos(bool updaterounddata = true)
        {
            var d = new Deferred();
            this.UpdateRessources();

            LeftPlayArea.UpdateAnimals();
            RightPlayArea.UpdateAnimals();

            // The localized "% of 12" text is used as the format string and receives CurrentRound
            // + 1, so round index 0 is shown as 1.
            if(updaterounddata)
            roundIndicator.text =
                string.Format(ScriptLocalization.Get("% of 12"),
                zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data.CurrentRound + 1);

            d.Resolve();
            return d.Promise();
        }

        /// <summary>
        /// Refreshes the HUD from the model, then asks the owning side panel to display the player
        /// with additionalRessources added, passing stonewoodstep through. Any player id that is
        /// not in the Left seat goes to the right panel.
        /// </summary>
        public void TryHUD(Guid playerId, RessourcePool additionalRessources, int stonewoodstep = 0)
        {
            this.UpdateHUDInfos(false);

            var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

            if (this.DirectionToGuid[BorderDirection.Left] == playerId)
                this.LeftPlayerInfos.TestInfos(game.Data.Players[playerId], additionalRessources, stonewoodstep);
            else
                this.RightPlayerInfos.TestInfos(game.Data.Players[playerId], additionalRessources, stonewoodstep);
        }


        //InteractionTypes

        public Promise DisplayWorkerPhase(Guid playerid)
        {
            // Returns to the village, saves a local game and refreshes the village from the model.
            // For a remote player or during a reload it only sets the Worker interaction and
            // clears worker placement. For a local player it starts worker placement with the
            // player's ActionsLeft and a seat index. The promise resolves after the transition and
            // this work.
            var def = new Deferred();
            this.GoToVillage().Done(() =>
            {
                var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                SaveLocalGame();
                zfMonoBehaviourSingleton<DorfManager>.Instance.UpdateInfo(gameData.Data);

                // Only this branch sets InteractionType to Worker; the local-player branch below
                // leaves it unchanged.
                if (!gameData.LocalPlayers.Contains(playerid) || this.Reloading)
                {
                    this.InteractionType = InteractionType.Worker;
                    zfMonoBehaviourSingleton<WorkerPlacementManager>.Instance.Clear();
                    def.Resolve();
                    return;
                }

                var player = gameData.Data.Players[playerid];

                // The seat index here is one-based, 1 for player one and 2 for player two, unlike
                // the zero-based index given to the chat.
                var index = 1;
                if (gameData.Data.PlayerTwoID == playerid)
                    index = 2;

                zfMonoBehaviourSingleton<WorkerPlacementManager>.Instance.Init(
                    player.ActionsLeft, index);

                zfMonoBehaviourSingleton<AdditionalActionsManager>.Instance.UpdateInfo(player);

                def.Resolve();


            });
            return def.Promise();
        }

        /// <summary>
        /// Pattern shared by the placement interactions below: move to the owner's farm, then
        /// initialize the matching placement manager, but only for a local player outside a reload.
        /// The promise resolves once that manager is initialized, or at once when skipped, not when
        /// the player finishes placing.
        /// </summary>
        public Promise InteractionPlaceBuilding(BuildingType buildingType, Guid playerId)
        {
            var def = new Deferred();
            var playarea = this.GuidToPlayAreas[playerId];
            Action action = () =>
            {
                var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                if (!gameData.LocalPlayers.Contains(playerId) || this.Reloading)
                {
                    def.Resolve();
                    return;
                }
                var player = gameData.Data.Players[playerId];
                zfMonoBehaviourSingleton<BuildingPlacementManager>.Instance.Init(buildingType, player);

                def.Resolve();
            };

            if (playarea == LeftPlayArea)
                this.GoToFarm(0).Done(action);
            else
                this.GoToFarm(1).Done(action);

            return def.Promise();
        }

        /// <summary>
        /// After the move to the owner's farm, payDictionary, the building type and buildingamount
        /// reach StallUpgradePlacementManager unchanged.
        /// </summary>
        public Promise InteractionUpgradeStall(Dictionary<RessourceType, int> payDictionary, Guid playerId, BuildingType buildingType, int buildingamount)
        {
            var def = new Deferred();
            var playarea = this.GuidToPlayAreas[playerId];
            Action action = () =>
                    {
                        var gameData =
                            zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                        if (!gameData.LocalPlayers.Contains(playerId) || this.Reloading)
                        {
                            def.Resolve();
                            return;
                        }
                        var player = gameData.Data.Players[playerId];
                        zfMonoBehaviourSingleton<StallUpgradePlacementManager>.Instance.Init(payDictionary, player, buildingType, buildingamount);

                        def.Resolve();
                    };

            if (playarea == LeftPlayArea)
                this.GoToFarm(0).Done(action);
            else
                this.GoToFarm(1).Done(action);
            return def.Promise();
        }

        /// <summary>
        /// After the move to the owner's farm, borderstoplace and freeborders reach
        /// BorderPlacementManager as given, together with the payment dictionary.
        /// </summary>
        public Promise InteractionPlaceBorder(Dictionary<RessourceType, int> payDictionary, Guid playerId, int borderstoplace, int freeborders)
        {
            var def = new Deferred();
            var playarea = this.GuidToPlayAreas[playerId];
            Action action = () =>
            {
                var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                if (!gameData.LocalPlayers.Contains(playerId) || this.Reloading)
                {
                    def.Resolve();
                    return;
                }
                var player = gameData.Data.Players[playerId];
                zfMonoBehaviourSingleton<BorderPlacementManager>.Instance.Init(payDictionary, player, borderstoplace, freeborders);

                def.Resolve();
            };

            if (playarea == LeftPlayArea)
                this.GoToFarm(0).Done(action);
            else
                this.GoToFarm(1).Done(action);

            return def.Promise();

        }

        /// <summary>
        /// After the move to the owner's farm, futtertrogtoplace and freeamount reach
        /// FuttertrogPlacementManager as given, together with the payment dictionary.
        /// </summary>
        public Promise InteractionPlaceFuttertrog(Guid playerId, Dictionary<RessourceType, int> payDictionary, int futtertrogtoplace, int freeamount)
        {
            var def = new Deferred();
            var playarea = this.GuidToPlayAreas[playerId];
            Action action = () =>
                    {
                        var gameData =
                            zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                        if (!gameData.LocalPlayers.Contains(playerId) || this.Reloading)
                        {
                            def.Resolve();
                            return;
                        }
                        var player = gameData.Data.Players[playerId];
                        zfMonoBehaviourSingleton<FuttertrogPlacementManager>.Instance.Init(payDictionary, player, futtertrogtoplace, freeamount);

                        def.Resolve();
                    };

            if (playarea == LeftPlayArea)
                this.GoToFarm(0).Done(action);
            else
                this.GoToFarm(1).Done(action);

            return def.Promise();
        }


        /// <summary>
        /// Offers a choice between Stone and Wood through RessourceChoiceManager, for a local
        /// player outside a reload. Unlike the placement interactions it plays no farm transition
        /// and returns nothing to wait on.
        /// </summary>
        public void InteractionPayWoodOrStone(ActionFieldType activeActionField, Guid playerId, int amount)
        {
            var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
            if (!gameData.LocalPlayers.Contains(playerId) || this.Reloading)
            {
                return;
            }
            var player = gameData.Data.Players[playerId];
            zfMonoBehaviourSingleton<RessourceChoiceManager>.Instance.Init(player, new List<RessourceType>() { RessourceType.Stone, RessourceType.Wood });

        }

        /// <summary>
        /// After the move to the owner's farm, starts NewRowPlacementManager for a local player
        /// outside a reload.
        /// </summary>
        public Promise InteractionEarnFarmField(Guid playerId)
        {
            var def = new Deferred();
            var playarea = this.GuidToPlayAreas[playerId];
            Action action = () =>
                    {
                        var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                        if (!gameData.LocalPlayers.Contains(playerId) || this.Reloading)
                        {
                            def.Resolve();
                            return;
                        }
                        var player = gameData.Data.Players[playerId];
                        zfMonoBehaviourSingleton<NewRowPlacementManager>.Instance.Init(player);

                        def.Resolve();
                    };

            if (playarea == LeftPlayArea)
                this.GoToFarm(0).Done(action);
            else
                this.GoToFarm(1).Done(action);

            return def.Promise();
        }

        public void InteractionChooseSpecialBuilding(Guid playerId, List<BuildingType> availableBuildings)
        {

        }

        /// <summary>
        /// Starts the animal choice by player id, with no farm transition, for a local player
        /// outside a reload.
        /// </summary>
        public void InteractionPlayerChooseAnimal(List<AnimalType> animalTypes, Guid playerId)
        {
            var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
            if (!gameData.LocalPlayers.Contains(playerId) || this.Reloading)
            {
                return;
            }
            zfMonoBehaviourSingleton<AnimalChoiceManager>.Instance.Init(playerId, animalTypes);
        }

        /// <summary>
        /// After the move to the owner's farm, hands the player and the building type to
        /// WohnhuetteUpgradePlacementManager.
        /// </summary>
        public Promise InteractionUpgradeWohnhuette(Guid playerId, BuildingType buildingType)
        {
            var def = new Deferred();
            var playarea = this.GuidToPlayAreas[playerId];
            Action action = () =>
                    {
                        var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                        if (!gameData.LocalPlayers.Contains(playerId) || this.Reloading)
                        {
                            def.Resolve();
                            return;
                        }
                        var player = gameData.Data.Players[playerId];
                        zfMonoBehaviourSingleton<WohnhuetteUpgradePlacementManager>.Instance.Init(player, buildingType);

                        def.Resolve();
                    };

            if (playarea == LeftPlayArea)
                this.GoToFarm(0).Done(action);
            else
                this.GoToFarm(1).Done(action);
            return def.Promise();
        }

        /// <summary>
        /// When a local player's action is complete, refreshes the animal zone and the additional
        /// actions and shows the end-turn button bound to that player id. Remote players and
        /// reloads get none of this.
        /// </summary>
        public void DisplayActionDone(Guid playerId)
        {
            var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
            if (!gameData.LocalPlayers.Contains(playerId) || this.Reloading)
            {
                return;
            }

            zfMonoBehaviourSingleton<AnimalZoneManager>.Instance.UpdateInfo(gameData.Data.Players[playerId]);
            this.EndTurnButton.gameObject.SetActive(true);
            this.EndTurnButton.PlayerId = playerId;
            zfMonoBehaviourSingleton<AdditionalActionsManager>.Instance.UpdateInfo(gameData.Data.Players[playerId]);

        }

        /// <summary>
        /// Only local games are saved (a replay is no game of this device). The file is
        /// /games/&lt;game id&gt;.gam and holds the JSON game data, overwriting any earlier save.
        /// </summary>
        public void SaveLocalGame()
        {
            var g = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
            // The empty-id test comes first, so g is only dereferenced by the later conditions
            // while a game is current.
            if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid == Guid.Empty || !g.IsLocal
                || g.Data.MetaGameInfos.GameType == GameType.Replay)
                return;
            // The whole game data is serialized on every save.
            var json = JsonHelper.Serialize(g.Data);
            string path = "/games";
            Directory.Create(path);
            File.WriteText(path + "/" + g.Data.Id + ".gam", json);

        }

        /// <summary>
        /// Unity sends this message when the application quits; a current local game is saved. The
        /// null checks let it run when no holder or no current game exists.
        /// </summary>
        void OnApplicationQuit()
        {
            if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance != null)
            {
                var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                if (game != null && game.IsLocal)
                {
                    this.SaveLocalGame();
                }
            }
        }

        /// <summary>
        /// Unity sends this message on focus changes. focusStatus false means focus was lost, and
        /// only then is a local game saved.
        /// </summary>
        void OnApplicationFocus(bool focusStatus)
        {
            if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance != null)
            {
                var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                if (game != null && !focusStatus && game.IsLocal)
                {
                    this.SaveLocalGame();
                }
            }
        }

        /// <summary>
        /// Saves a local game, restores the AI selection after a TeachMeInTutorial game, hides the
        /// yes/no panel, clears worker placement and destroys every object under the movement
        /// layer, then plays the ToLoadingScreen transition. When that finishes, torunning false
        /// returns to the menu with FullyLoaded(true), while torunning true calls
        /// FullyLoaded(false) and then RunningClicked.
        /// </summary>
        public void EndGame(bool torunning)
        {
            if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData() != null && zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data != null)
            {
                var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
                if (game != null && zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[game.Id].IsLocal)
                    this.SaveLocalGame();
                // Writes the value kept in AIIndexBeforeTutorial back into index 1 of
                // SelectedAIIndex.
                if (game.MetaGameInfos.GameType == GameType.TeachMeInTutorial)
                    AIHolder.Instance.SelectedAIIndex[1] = this.AIIndexBeforeTutorial;
            }
            zfMonoBehaviourSingleton<YesNoActionPanelManager>._.Hide();
            zfMonoBehaviourSingleton<WorkerPlacementManager>._.Clear();

            //Remove all moving gameobjects
            var todestroy = new List<GameObject>();
            // The children are collected into a list first and then destroyed in a second loop.
            foreach (Transform movingobject in zfMonoBehaviourSingleton<MovementLayerManager>._.transform)
            {
                todestroy.Add(movingobject.gameObject);
            }
            foreach (var m in todestroy)
            {
                Destroy(m);
            }

            zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", delegate
                    {
                        zfMonoBehaviourSingleton<AchievementsManager>.Instance.UnlockQueuedAchievements(true, true);
                        // With Guid.Empty as the current id, AddFieldRow returns from any action
                        // still waiting on a farm transition, and SaveLocalGame does nothing.
                        zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid = Guid.Empty;

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.DisableAnims();
                        zfMonoBehaviourSingleton<MessageManager>.Instance.EmptyQueues();

                        this.LeftPlayArea.ClearAll();
                        this.RightPlayArea.ClearAll();

                        if (!torunning)
                        {
                            SoundManager.Instance.StopPlayingGameMusic();

                            ((MenuManager)MenuScreenManagerBase<Game, Player, Statistics>.Instance).AdditionalBackgrounds.SetActive(true);

                            zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitSideBars", delegate
                                    {
                                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.FullyLoaded(true);
                                    });



                        }
                        else
                        {
                            SoundManager.Instance.StopPlayingGameMusic();
                            ((MenuManager)MenuScreenManagerBase<Game, Player, Statistics>.Instance).AdditionalBackgrounds.SetActive(true);
                            zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitSideBars", delegate
                                    {
                                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.FullyLoaded(false);
                                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.RunningClicked();

                                    });
                        }
                    });
        }

        /// <summary>
        /// Stores the callback in the button's ConfirmAction before showing it; a second call
        /// replaces the earlier callback.
        /// </summary>
        public void ShowConfirmAction(Action confirmAction)
        {
            this.confirmButton.ConfirmAction = confirmAction;
            this.confirmButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// The undo button uses the same ConfirmAction slot for its callback.
        /// </summary>
        public void ShowUndoAction(Action undoAction)
        {
            this.undoButton.ConfirmAction = undoAction;
            this.undoButton.gameObject.SetActive(true);
        }

        public void HideUndo()
        {
            this.undoButton.gameObject.SetActive(false);
        }

        public void HideConfirm()
        {
            this.confirmButton.gameObject.SetActive(false);
        }

        public void ShowEndTurn()
        {
            this.EndTurnButton.gameObject.SetActive(true);
        }

        public void HideEndTurn()
        {
            this.EndTurnButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Any id that is not the Left seat's, Guid.Empty included, maps to the right panel.
        /// </summary>
        public PlayerSideInfos GetPlayerSideInfo(Guid playerid)
        {
            var playerhud = this.LeftPlayerInfos;
            if (this.DirectionToGuid[BorderDirection.Left] != playerid)
                playerhud = this.RightPlayerInfos;
            return playerhud;
        }

        /// <summary>
        /// Same seat rule as GetPlayerSideInfo: anything but the Left seat's id gets the right
        /// board.
        /// </summary>
        public PlayerAreaManager GetPlayerAreaManager(Guid playerid)
        {
            var p = this.LeftPlayArea;
            if (this.DirectionToGuid[BorderDirection.Left] != playerid)
                p = this.RightPlayArea;
            return p;
        }

        /// <summary>
        /// Index 0 shows the left farm and any other value the right one. The buttons switch at
        /// once, while the promise resolves only when the transition queue calls back, and that
        /// callback is what the board methods wait for.
        /// </summary>
        public Promise GoToFarm(int index)
        {
            var d = new Deferred();

            if (index == 0)
            {
                zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play(
                    "ToLeftFarm", () => d.Resolve());
                this.leftPlayerFarmButton.gameObject.SetActive(false);
                this.leftPlayerVillageButton.gameObject.SetActive(true);

                this.rightPlayerFarmButton.gameObject.SetActive(true);
                this.rightPlayerVillageButton.gameObject.SetActive(false);
            }
            else
            {
                zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play(
                    "ToRightFarm", () => d.Resolve());
                this.rightPlayerFarmButton.gameObject.SetActive(false);
                this.rightPlayerVillageButton.gameObject.SetActive(true);

                this.leftPlayerFarmButton.gameObject.SetActive(true);
                this.leftPlayerVillageButton.gameObject.SetActive(false);
            }
            return d.Promise();
        }

        /// <summary>
        /// Shows both farm buttons and hides both village buttons at once; the promise resolves
        /// when the ToVillage transition calls back.
        /// </summary>
        public Promise GoToVillage()
        {
            var d = new Deferred();
            zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play(
                    "ToVillage", () => d.Resolve());

            this.leftPlayerFarmButton.gameObject.SetActive(true);
            this.leftPlayerVillageButton.gameObject.SetActive(false);

            this.rightPlayerFarmButton.gameObject.SetActive(true);
            this.rightPlayerVillageButton.gameObject.SetActive(false);

            return d.Promise();
        }

        /// <summary>
        /// Keyboard shortcuts: A handles the left side and D the right. If that side's village
        /// button is active, its farm is on screen and the key returns to the village; otherwise
        /// the key opens that farm. Both go through the Clicked handlers, so the same interaction
        /// and tutorial gates apply.
        /// </summary>
        public void Update()
        {
            if (Input.GetKeyUp(KeyCode.A))
            {
                if (this.leftPlayerVillageButton.gameObject.activeSelf)
                {
                    this.GoToVillageClicked();
                }
                else
                {
                    this.GoToFarmClicked(0);
                }
            }
            else if (Input.GetKeyUp(KeyCode.D))
            {
                if (this.rightPlayerVillageButton.gameObject.activeSelf)
                {
                    this.GoToVillageClicked();
                }
                else
                {
                    this.GoToFarmClicked(1);
                }
            }
        }

        /// <summary>
        /// Switching is allowed only while InteractionType is None or Worker, or once the game has
        /// ended.
        /// </summary>
        public void GoToFarmClicked(int index)
        {
            if ((this.InteractionType == InteractionType.None || this.InteractionType == InteractionType.Worker)
            || zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data.MetaGameInfos.GameEnded)
            {
                if (this.InTutorial)
                {
                    // In the tutorial the left farm opens only at steps 2 and 74 and the right
                    // farm only at step 7. At an allowed step AdvanceTutorial runs first, so step
                    // 2 becomes 3 before the transition starts.
                    if (index == 0 && (this.TutorialStep != 2 && this.TutorialStep != 74))
                        return;

                    if (index == 1 && this.TutorialStep != 7)
                        return;

                    this.AdvanceTutorial();
                }
                this.GoToFarm(index);
            }
        }

        /// <summary>
        /// Uses the same interaction gate as GoToFarmClicked. In the tutorial the village opens
        /// only at step 10, which is advanced first.
        /// </summary>
        public void GoToVillageClicked()
        {
            if ((this.InteractionType == InteractionType.None || this.InteractionType == InteractionType.Worker)
            || zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data.MetaGameInfos.GameEnded)
            {
                if (this.InTutorial)
                {
                    if (this.TutorialStep != 10)
                        return;
                    this.AdvanceTutorial();
                }
                this.GoToVillage();
            }
        }

        /// <summary>
        /// After the game has ended, clicks are ignored unless forceexit is set, and forceexit
        /// always closes the menu. Opening also sends the chat panel out. In the tutorial, HUD
        /// particles are hidden while the menu is open and shown again when it closes.
        /// </summary>
        public void MenuClicked(bool forceexit = false)
        {

            if (!forceexit && zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data.MetaGameInfos.GameEnded)
            {
                return;
            }
            zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
            
            if (!this.menuShown && !forceexit)
            {
                this.MenuTweener.StartTransition("Enter");
                this.ChatTweener.StartTransition("Exit");
                if (this.InTutorial)
                {
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.HideHUDParticles();
                }
                this.menuShown = true;
            }
            else
            {


                this.MenuTweener.StartTransition("Exit");
                if (this.InTutorial)
                {
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowHUDParticles();
                }
                this.menuShown = false;
            }
        }

        /// <summary>
        /// Toggles the chat panel. Opening sends the menu out and calls HideAnims on
        /// GameChatManager.
        /// </summary>
        public void ChatClicked()
        {
            zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
            if (!this.chatShown)
            {
                this.ChatTweener.StartTransition("Enter");
                this.MenuTweener.StartTransition("Exit");
                this.chatShown = true;
                zfMonoBehaviourSingleton<GameChatManager>.Instance.HideAnims();
            }
            else
            {
                this.ChatTweener.StartTransition("Exit");
                this.chatShown = false;
            }
        }

        /// <summary>
        /// Pauses the replay and asks MessageManager to go back with true, the variant used for the
        /// running-games list.
        /// </summary>
        public void ToRunningGamesClicked()
        {
            zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
            zfMonoBehaviourSingleton<ReplayManager>.Instance.Pause();
            zfMonoBehaviourSingleton<MessageManager>.Instance.RequestBackToMenu(true);
        }

        /// <summary>
        /// Hides the tutorial overlay and its animations first, then pauses the replay and asks to
        /// go back with false.
        /// </summary>
        public void ToMainMenuClicked()
        {
            zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Hide();
            zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.DisableAnims();

            zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
            zfMonoBehaviourSingleton<ReplayManager>.Instance.Pause();
            zfMonoBehaviourSingleton<MessageManager>.Instance.RequestBackToMenu(false);
        }

        /// <summary>
        /// During a reload, surrender becomes a plain return to the main menu. Otherwise a yes/no
        /// panel asks first, and only Yes sends the surrender request for the current game; No does
        /// nothing.
        /// </summary>
        public void SurrenderClicked()
        {
            zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
            if (this.Reloading)
            {
                this.ToMainMenuClicked();
                return;
            }
            zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(
                ScriptLocalization.Get("Surrender Popup"),
                () =>
                    {
                        var surrenderingPlayer = Guid.Empty;
                        var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                        if (game.IsLocal)
                        {
                            // Local game without AI: the player whose turn it is surrenders. Local
                            // game against AI: the first local player. Network game: the first
                            // local player; with no local player it logs and sends nothing.
                            if (game.AiPlayers.Count == 0)
                            {
                                surrenderingPlayer = game.Data.CurrentPlayer;
                            }
                            else
                            {
                                surrenderingPlayer = game.LocalPlayers[0];
                            }
                        }
                        else if (game.LocalPlayers.Count > 0)
                        {
                            surrenderingPlayer = game.LocalPlayers[0];
                        }
                        else
                        {
                            Db.Log("Dont know who is surrendering");
                            return;
                        }
                        
                        zfMonoBehaviourSingleton<MessageManager>.Instance.RequestSurrenderAction(surrenderingPlayer, zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid);
                    }, () =>
                           {
                           });

        }

        /// <summary>
        /// Hides the end-turn button, then fills the end screen with both score details, scores,
        /// winner and flags. With SkipAnimations set or no current game it resolves at once without
        /// the screen. The promise is resolved before returning in every path.
        /// </summary>
        public Promise ShowEndGameScreen(ABVScoreDetail player1ScoreDetail, ABVScoreDetail player2ScoreDetail, float player1Score, float player2Score, Guid winnerId, bool regularwin, bool surrender)
        {
            var p = new Deferred();
            this.HideEndTurn();

            if (this.SkipAnimations)
            {
                p.Resolve();
                return p.Promise();
            }

            var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
            if (game == null)
            {
                p.Resolve();
                return p.Promise();
            }

            // Queued achievements are unlocked only outside a reload and outside the Tournament
            // and TournamentNode game types.
            if (!this.Reloading && game.Data.MetaGameInfos.GameType != GameType.Tournament && game.Data.MetaGameInfos.GameType != GameType.TournamentNode)
            {
                zfMonoBehaviourSingleton<AchievementsManager>.Instance.UnlockQueuedAchievements(true, false);
            }

            this.UpdateHUDInfos();

            zfMonoBehaviourSingleton<EndGameScreenManager>._.Init(player1ScoreDetail, player2ScoreDetail, player1Score, player2Score, winnerId, regularwin, surrender);

            // The ranking is updated only when network info exists and holds at least one Elo
            // match result.
            if (game.Data.NetworkGameInfos != null && game.Data.NetworkGameInfos.EloMatchResults != null && game.Data.NetworkGameInfos.EloMatchResults.Count > 0)
            {
                zfMonoBehaviourSingleton<EndGameScreenManager>.Instance.UpdateRanking(game.Data.NetworkGameInfos.EloMatchResults);
            }

            p.Resolve();
            return p.Promise();


        }

        /// <summary>
        /// Moves to the owner's farm and, for a local player, enables stall and trough
        /// drag-and-drop on every field, then sets MoveStallOrThrough, which blocks manual view
        /// switching until DisplayMoveStallTrough resets it. Unlike the other interactions it has
        /// no Reloading check and no promise.
        /// </summary>
        public void InteractionMoveStallOrThrough(Guid playerId)
        {
            var playarea = this.GuidToPlayAreas[playerId];
            Action action = () =>
                {
                    var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                    if (!gameData.LocalPlayers.Contains(playerId))
                    {
                        return;
                    }
                    foreach (var farmff in playarea.GuidsToFarmFieldGOs.Values)
                    {
                        farmff.EnableStallTroughDragnDrop();
                    }

                    this.InteractionType = InteractionType.MoveStallOrThrough;
                };

            if (playarea == LeftPlayArea)
                this.GoToFarm(0).Done(action);
            else
                this.GoToFarm(1).Done(action);
        }

        public void DisplayMoveStallTrough(Guid playerId, int fromId, int toId, bool isTrough)
        {
            var playarea = this.GuidToPlayAreas[playerId];
            Action action = () =>
            {
                // Drag-and-drop is turned off on every field before the local check, so it is also
                // cleared for a remote player's move.
                foreach (var farmff in playarea.GuidsToFarmFieldGOs.Values)
                {
                    farmff.DisableStallTroughDragnDrop();
                }

                var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                if (!gameData.LocalPlayers.Contains(playerId))
                {
                    return;
                }

                var player = gameData.Data.Players[playerId];
                // A trough move removes the trough object from fromId and spawns a trough prefab
                // on toId. A stall move removes the building and respawns it on toId.
                if (isTrough)
                {
                    playarea.GuidsToFarmFieldGOs[fromId].RemoveFutterTrog();
                    playarea.GuidsToFarmFieldGOs[toId].AddBuilding(TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.FutterTrog, Vector3.zero, default(Quaternion)), playerId);
                }
                else
                {
                    playarea.GuidsToFarmFieldGOs[fromId].RemoveBuilding(playerId);
                    // The building type is read from the model at toId, so the model must already
                    // hold the moved building when this runs.
                    playarea.GuidsToFarmFieldGOs[toId].AddBuilding(TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetBuilding(player.Farm.FarmFields[toId].Building), Vector3.zero, default(Quaternion)), playerId);
                    // All four borders of the target field are shown after the building is moved.
                    playarea.AddBorder(player.Farm.FarmFields[toId].FarmFieldBorders[BorderDirection.Top]);
                    playarea.AddBorder(player.Farm.FarmFields[toId].FarmFieldBorders[BorderDirection.Left]);
                    playarea.AddBorder(player.Farm.FarmFields[toId].FarmFieldBorders[BorderDirection.Right]);
                    playarea.AddBorder(player.Farm.FarmFields[toId].FarmFieldBorders[BorderDirection.Bottom]);
                }

                // The move is done: the views can be switched again.
                this.InteractionType = InteractionType.None;
            };

            if (playarea == LeftPlayArea)
                this.GoToFarm(0).Done(action);
            else
                this.GoToFarm(1).Done(action);
        }

        #region Tutorial

        /// <summary>
        /// Index into the AdvanceTutorial switch. GoToFarmClicked and GoToVillageClicked also
        /// compare it against fixed steps.
        /// </summary>
        public int TutorialStep { get; set; }

        /// <summary>
        /// The AI holder's opponent seat selection from before the tutorial chose its scripted
        /// opponent; it is given back when the tutorial is left.
        /// </summary>
        public int AIIndexBeforeTutorial { get; set; }


        /// <summary>
        /// Each case shows the panel for the current step and post-increments TutorialStep, so the
        /// next call runs the following case; some cases add highlights. Steps 0 to 17 pass 19 and
        /// 0 as the second and fifth arguments, steps 19 to 42 pass 43 and 19, and steps 44 to 77
        /// pass 79 and 44. Cases 18 and 43 ask whether to continue, and case 78 ends the tutorial.
        /// </summary>
        public void AdvanceTutorial()
        {
            // Animations from the previous step are disabled before the new step is shown.
            zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.DisableAnims();
            switch (this.TutorialStep)
            {
                case (0):
                    {

                        // TutorialStep++ passes the old value to Show and then increments it: from
                        // 0, Show receives 0 and TutorialStep becomes 1.
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, true, true, 0);
                    }
                    break;
                case (1):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, false, true, 0);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowLeftPlayerHighlightVillage();
                    }
                    break;
                case (2):
                    {
                        // GoToFarmClicked lets the left farm open at step 2 and calls this case
                        // before the transition.
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, true, true, 0,
                                                                                      "BottomLeft");
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowTutFarmHighlight();
                    }
                    break;
                case (3):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, true, true, 0);
                    }
                    break;
                case (4):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, true, true, 0);
                    }
                    break;
                case (5):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, true, true, 0);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowRightPlayerHighlightVillage();
                    }
                    break;
                case (6):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, false, true, 0);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowRightPlayerHighlightVillage();
                    }
                    break;
                case (7):
                    {
                        // GoToFarmClicked lets the right farm open at step 7 and advances here
                        // first.
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, true, true, 0,
                                                                                      "BottomLeft");
                    }
                    break;
                case (8):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, true, true, 0);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowWorkerHighlight();
                    }
                    break;
                case (9):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, false, true, 0);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowRightPlayerHighlightVillage();
                    }
                    break;
                case (10):
                    {
                        // GoToVillageClicked lets the village open at step 10 and advances here
                        // first.
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, true, true, 0,
                                                                                      "BottomLeft");
                    }
                    break;
                case (11):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, false, true, 0,
                                                                                      "TopLeft");
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowSpecialBuildingHighlight();
                    }
                    break;
                case (12):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, true, true, 0);
                    }
                    break;
                case (13):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, false, true, 0, "Hidden");
                    }
                    break;
                case (14):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, true, true, 0);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowOwnRessourceHighlight();
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowAnimalHighlight();
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowScoreHighlight();
                    }
                    break;
                case (15):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, false, true, 0, string.Empty);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowScoreHighlight();
                    }
                    break;
                case (16):
                    {
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, true, true, 0,
                                                                                      "BottomLeft");
                    }
                    break;
                case (17):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 19, false, true, 0,
                                                                                      "BottomLeft");
                    }
                    break;
                case (18):
                    {
                        // TutorialStep stays 18 while the question is open. Yes raises it to 19
                        // and re-enters the switch at case 19; No disables animations and leaves
                        // to the main menu.
                        zfMonoBehaviourSingleton<TutorialScreenManager>._.Hide();
                        zfMonoBehaviourSingleton<YesNoActionPanelManager>._.Init(ScriptLocalization.Get("Continue to next tutorial section"),
                            () =>
                                {
                                    TutorialStep++;

                                    this.AdvanceTutorial();
                                },
                            () =>
                                {
                                    zfMonoBehaviourSingleton<TutorialScreenManager>._.DisableAnims();
                                    this.ToMainMenuClicked();
                                });


                    }
                    break;
                case (19):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                    }
                    break;
                case (20):
                    {
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowWorkerHighlight();
                    }
                    break;
                case (21):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, false, true,
                                                                                      19);

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowWoodHighlight();
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowConfirmHighlight();
                    }
                    break;
                case (22):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                    }
                    break;
                case (23):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                    }
                    break;
                case (24):
                    {
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, false, true,
                                                                                      19);

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowBorderHighlight();
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Hide();

                    }
                    break;
                case (25):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                    }
                    break;
                case (26):
                    {
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, false, true,
                                                                                      19);
                        // Incremented twice: Show receives 26 and TutorialStep ends at 28, so the
                        // next call runs case 28.
                        this.TutorialStep++;
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowTutBorder1Highlight();
                    }
                    break;
                case (27):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                    }
                    break;
                case (28):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                    }
                    break;
                case (29):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, false, true,
                                                                                      19);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowPigSheepHighlight();
                    }
                    break;
                case (30):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                    }
                    break;
                case (31):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                        // Incremented twice: Show receives 31 and TutorialStep ends at 33, so the
                        // next call runs case 33.
                        this.TutorialStep++;
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowAnimalHighlight();
                    }
                    break;
                case (32):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                    }
                    break;
                case (33):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                    }
                    break;
                case (34):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowStartSpielerHighlight();
                    }
                    break;
                case (35):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowIncomeHighlight();
                    }
                    break;
                case (36):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, false, true,
                                                                                      19);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowPigCowHighlight();
                    }
                    break;
                case (37):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                    }
                    break;
                case (38):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, false, true,
                                                                                      19);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowFutterTrogHighlight();
                    }
                    break;
                case (39):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, false, true,
                                                                                      19);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowTutFuttertrog1Highlight();
                    }
                    break;
                case (40):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowOwnRessourceHighlight();
                    }
                    break;
                case (41):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, false, true,
                                                                                      19);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowStein2Highlight();
                    }
                    break;
                case (42):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 43, true, true,
                                                                                      19);
                    }
                    break;
                case (43):
                    {
                        // Same continue question as case 18: Yes raises the step to 44 and runs
                        // case 44 at once, and No returns to the main menu.
                        zfMonoBehaviourSingleton<TutorialScreenManager>._.Hide();
                        zfMonoBehaviourSingleton<YesNoActionPanelManager>._.Init(ScriptLocalization.Get("Continue to next tutorial section"),
                            () =>
                                {
                                    TutorialStep++;

                                    this.AdvanceTutorial();
                                },
                            () =>
                                {
                                    zfMonoBehaviourSingleton<TutorialScreenManager>._.DisableAnims();
                                    this.ToMainMenuClicked();
                                });
                    }
                    break;
                case (44):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (45):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (46):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowRessourceHighlight();
                    }
                    break;
                case (47):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (48):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowStallHighlight();
                    }
                    break;
                case (49):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (50):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowFarmStallHighlight();
                    }
                    break;
                case (51):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (52):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowMauernHighlight();
                    }
                    break;
                case (53):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        // Incremented twice: Show receives 53 and TutorialStep ends at 55, so the
                        // next call runs case 55.
                        this.TutorialStep++;
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowTutBorder2Highlight();
                    }
                    break;
                case (54):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (55):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (56):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (57):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowReedSheepHighlight();
                    }
                    break;
                case (58):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (59):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowErweiternHighlight();
                    }
                    break;
                case (60):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowTuterweiterungHighlight();
                    }
                    break;
                case (61):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (62):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowFutterTrogHighlight();
                    }
                    break;
                case (63):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowFarmStallHighlight();
                    }
                    break;
                case (64):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (65):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (66):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowWoodHighlight();
                    }
                    break;
                case (67):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowHolzStartHighlight();
                    }
                    break;
                case (68):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowStallungHighlight();
                    }
                    break;
                case (69):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowFarmStallHighlight();
                    }
                    break;
                case (70):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (71):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (72):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44);
                    }
                    break;
                case (73):
                    {

                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44);
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowLeftPlayerHighlightVillage();
                    }
                    break;
                case (74):
                    {
                        // GoToFarmClicked lets the left farm open at step 74 and advances here
                        // first.
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44,
                            "BottomLeft");
                    }
                    break;
                case (75):
                    {
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44,
                            "BottomLeft");
                    }
                    break;
                case (76):
                    {
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, false, true, 44,
                            "BottomRight");
                    }
                    break;
                case (77):
                    {
                        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(this.TutorialStep++, 79, true, true, 44,
                            string.Empty);
                    }
                    break;
                case (78):
                    {
                        // PlayerPrefs stores 1 under the "Tutorial" key before leaving for the
                        // main menu.
                        PlayerPrefs.SetInt("Tutorial", 1);
                        this.ToMainMenuClicked();
                    }
                    break;

            }



        }
        #endregion

        /// <summary>
        /// Index 0 opens the profile of the Left seat's player and any other value the Right
        /// seat's. For games other than Tournament, TournamentNode and Local, the own account's
        /// friend list is fetched first to decide which friend buttons to show.
        /// </summary>
        public void SmallProfileClicked(int index)
        {
            var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
            var playerid = Guid.Empty;
            if (index == 0)
            {
                playerid = DirectionToGuid[BorderDirection.Left];
            }
            else
            {
                playerid = DirectionToGuid[BorderDirection.Right];
            }
            var player = game.Data.Players[playerid];
            var isown = game.LocalPlayers.Contains(playerid);
            if (game.Data.MetaGameInfos.GameType != GameType.Tournament && game.Data.MetaGameInfos.GameType != GameType.TournamentNode
                && game.Data.MetaGameInfos.GameType != GameType.Local)
            {
                var myId = zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id;
                ProfileRepo.Instance.Friends(myId).Done(infos =>
                {
                    FriendInfo info;
                    infos.TryGetValue(player.Id, out info);
                    // The friend button shows when the player has no entry in the friend map and
                    // is not the viewer. Accept and reject show when an entry exists with
                    // AcceptedSelf false. A pending entry gives false and true; an opponent with
                    // no entry gives true and false; the viewer without an entry gives false and
                    // false.
                    var showfriendbutton = info == null && player.Id != zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.myID;
                    var showAcceptRejectFriend = !showfriendbutton && (info != null && !info.AcceptedSelf);


                    zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterSmallProfile", () =>
                    {
                        zfMonoBehaviourSingleton<SmallProfileManager>.Instance.Init(false, false, player.Id, player.Name,
                            player.ImageUrl, isown,
                            showfriendbutton, showAcceptRejectFriend);
                    });
                });
            }
            else
            {
                // Tournament and local games skip the friend lookup: the profile opens with this
                // seat's AI flag, own set to true and both friend buttons off.
                zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterSmallProfile", () =>
                        {
                            zfMonoBehaviourSingleton<SmallProfileManager>.Instance.Init(game.AiPlayers.Contains(playerid), true, player.Id, player.Name, player.ImageUrl, true,
                                false, false);
                        });

            }
        }

        public void DisplayEndGame()
        {
        }

    }
}
