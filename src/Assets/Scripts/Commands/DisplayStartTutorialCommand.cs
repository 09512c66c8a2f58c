/*
 * Starts a local two-player tutorial game at one of three checkpoints and brings up the game
 * screen. Execute picks a start method by checkpoint. Each method builds a new game through
 * GameLogicController and registers it in the shared GameHolderBase singleton as the current game,
 * with one local and one AI player, then hides the menu and initialises the game screen. Only
 * after the screen is ready and the "PlayStart" transition has played does it set the tutorial
 * step, fill the phase, set the turn deadline, advance the tutorial and resolve the deferred. The
 * checkpoint 2 path also seeds a prepared farm and action-field contents beforehand.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.MatchMaking;
using ddNet.Logic.ABV.AI;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using Promises;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class DisplayStartTutorialCommand : ICommand
    {
        /// <summary>
        /// Fixed at construction; the values 0, 1 and 2 select a start method, and any other value
        /// runs none.
        /// </summary>
        private int checkpoint;

        public DisplayStartTutorialCommand(int checkpoint)
        {
            this.checkpoint = checkpoint;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            // The deferred is handed to the chosen start method, which resolves it from inside
            // nested callbacks, so the promise returned below is usually still pending when
            // Execute returns.
            var p = new Deferred<Exception>();
            try
            {
                // These are separate ifs rather than else-if, but checkpoint does not change
                // during Execute, so at most one branch runs.
                if (checkpoint == 0)
                {
                    StartFromBeginning(p);
                }
                if (checkpoint == 1)
                {
                    StartFromCheckPoint1(p);
                }
                if (checkpoint == 2)
                {
                    StartFromCheckPoint2(p);
                }
                

            }
            catch (Exception e)
            {
                // This catches only exceptions thrown while the start method runs synchronously;
                // failures inside the later Done or Play callbacks happen after this block has
                // exited and do not reject the deferred.
                p.Reject(e);
            }
            return p.Promise();
        }

        /// <summary>
        /// Starts the tutorial at step 0. Most of this setup is repeated in the other two start
        /// methods, so a change to game creation or screen setup has to be made in all three.
        /// </summary>
        private void StartFromBeginning(Deferred<Exception> def)
        {
            // Fresh ids for the game and for both players mean that each tutorial start adds a new
            // entry to Games instead of reusing an earlier one.
            var guid = Guid.NewGuid();
            var pid1 = Guid.NewGuid();
            var pid2 = Guid.NewGuid();

            // Unity's GetString returns an empty string for a missing key, so both an unset and an
            // empty profile name fall back to the localized default.
            var playername = PlayerPrefs.GetString("ProfileName");
            if (playername == string.Empty) {
                playername = ScriptLocalization.Get("Local Player");
            }

            // pid1 is the human player, and pid2 is the computer opponent with a fixed name; the
            // same roles are used for LocalPlayers and AiPlayers below.
            var pidnampics = new List<PlayerIdNamePic>{new PlayerIdNamePic{Id = pid1, Name = playername}, new PlayerIdNamePic{Id = pid2, Name = "Gunther"}};

            // CreateNewGame receives the tutorial game type and a fixed set of numeric settings
            // that is identical in all three start methods. IsLocal marks the game as local, and
            // both player lists start empty so the ids can be added next.
            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid] = new GameData<Game, Player, Statistics>
            {
                Data =
                    GameLogicController.CreateNewGame(GameType.TeachMeInTutorial, pidnampics, guid, 900*1000, 4, 4, 10, 8, 3, new List<string>()),
                IsLocal = true,
                AiPlayers = new List<Guid>(),
                LocalPlayers = new List<Guid>()
            };
            
            // Writes 0 into entry 1 of the shared AI holder's SelectedAIIndex before the game
            // screen is initialised.
            AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.SelectedAIIndex[1] = 0;


            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].LocalPlayers.Add(pid1);
            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].AiPlayers.Add(pid2);
            // The AI opponent's WorkerPerRound is forced to 0 after game creation, replacing
            // whatever CreateNewGame set.
            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.Players[pid2].WorkerPerRound = 0;

            // NetworkGameInfos is created only when CreateNewGame left it null, so from here on it
            // is never null for this offline game.
            if (GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.NetworkGameInfos == null) {
                GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.NetworkGameInfos = new NetworkGameInfos();
            }

            GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid = guid;
            // Portraits are assigned through the game's PlayerOneID and PlayerTwoID, not through
            // pid1 and pid2. Player two gets the fixed AI image. Player one gets the saved profile
            // image or, when none is saved, the game prefix followed by "_STD".
            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.Players[
                GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.PlayerTwoID].ImageUrl = "AI_0";
            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.Players[
                GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.PlayerOneID].ImageUrl =
                PlayerPrefs.GetString("ProfileImage",ddNetIdentityManager._.GamePrefix + "_STD");
            // The menu and its additional backgrounds are hidden first, then the game screen and
            // its additional canvas are shown.
            MenuScreenManagerBase<Game, Player, Statistics>.Instance.gameObject.SetActive(false);
            ((MenuManager)MenuScreenManagerBase<Game, Player, Statistics>.Instance).AdditionalBackgrounds.SetActive(false);
            
            MainGameScreenManager.Instance.gameObject.SetActive(true);
            MainGameScreenManager.Instance.AdditionalCanvas.SetActive(true);
            // The rest waits twice: first for InitGameScreen's promise, then for the "PlayStart"
            // transition to finish, before any tutorial state is set.
            MainGameScreenManager.Instance.InitGameScreen(false, true, guid).Done(() => {
                zfTransitionQueueManager.Instance.Play("PlayStart", () => {
                    // TutorialStep is set before AdvanceTutorial is called; in this callback the
                    // three start methods differ only in this value: 0, 19 or 44.
                    MainGameScreenManager.Instance.TutorialStep = 0;
                    var game = GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data;
                    // The game is looked up again by guid inside the callback, and FillPhase runs
                    // on it before the turn deadline is set.
                    GameLogicController.FillPhase(game, MessageManager.Instance);
                    // The deadline is the current server time plus the game's TimeForTurn, so the
                    // turn clock starts when the transition ends rather than when the game was
                    // created.
                    game.MetaGameInfos.NextTurnDueTime = ServerTimeHolder.Instance.Time + game.MetaGameInfos.TimeForTurn;
                    MainGameScreenManager._.AdvanceTutorial();
                    // Resolving at the end of the innermost callback means the caller's promise
                    // completes only once the tutorial is on screen and advanced.
                    def.Resolve();
                });        
            });
            
        }
        
        /// <summary>
        /// Same setup as StartFromBeginning; the only difference is the tutorial step of 19 that is
        /// set after the transition.
        /// </summary>
        private void StartFromCheckPoint1(Deferred<Exception> def) {
            var guid = Guid.NewGuid();
            var pid1 = Guid.NewGuid();
            var pid2 = Guid.NewGuid();

            var playername = PlayerPrefs.GetString("ProfileName");
            if (playername == string.Empty) {
                playername = ScriptLocalization.Get("Local Player");
            }

            var pidnampics = new List<PlayerIdNamePic>{new PlayerIdNamePic{Id = pid1, Name = playername}, new PlayerIdNamePic{Id = pid2, Name = "Gunther"}};

            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid] = new GameData<Game, Player, Statistics>
            {
                Data =
                    GameLogicController.CreateNewGame(GameType.TeachMeInTutorial, pidnampics, guid, 900*1000, 4, 4, 10, 8, 3, new List<string>()),
                IsLocal = true,
                AiPlayers = new List<Guid>(),
                LocalPlayers = new List<Guid>()
            };
            
            AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.SelectedAIIndex[1] = 0;


            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].LocalPlayers.Add(pid1);
            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].AiPlayers.Add(pid2);
            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.Players[pid2].WorkerPerRound = 0;

            if (GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.NetworkGameInfos == null) {
                GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.NetworkGameInfos = new NetworkGameInfos();
            }

            GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid = guid;
            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.Players[
                GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.PlayerTwoID].ImageUrl = "AI_0";
            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.Players[
                GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.PlayerOneID].ImageUrl =
                PlayerPrefs.GetString("ProfileImage",ddNetIdentityManager._.GamePrefix + "_STD");
            MenuScreenManagerBase<Game, Player, Statistics>.Instance.gameObject.SetActive(false);
            ((MenuManager)MenuScreenManagerBase<Game, Player, Statistics>.Instance).AdditionalBackgrounds.SetActive(false);
            
            MainGameScreenManager.Instance.gameObject.SetActive(true);
            MainGameScreenManager.Instance.AdditionalCanvas.SetActive(true);
            MainGameScreenManager.Instance.InitGameScreen(false, true, guid).Done(() => {
                zfTransitionQueueManager.Instance.Play("PlayStart", () => {
                    MainGameScreenManager.Instance.TutorialStep = 19;
                    var game = GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data;
                    GameLogicController.FillPhase(game, MessageManager.Instance);
                    game.MetaGameInfos.NextTurnDueTime = ServerTimeHolder.Instance.Time + game.MetaGameInfos.TimeForTurn;
                    MainGameScreenManager._.AdvanceTutorial();
                    def.Resolve();
                });        
            });
        }

        /// <summary>
        /// Builds the same tutorial game, then fills player one's farm and several action fields
        /// with fixed contents before the screen opens, so the tutorial resumes at step 44 on a
        /// prepared board.
        /// </summary>
        private void StartFromCheckPoint2(Deferred<Exception> def)
        {
            var guid = Guid.NewGuid();
            var pid1 = Guid.NewGuid();
            var pid2 = Guid.NewGuid();

            var playername = PlayerPrefs.GetString("ProfileName");
            if (playername == string.Empty)
            {
                playername = ScriptLocalization.Get("Local Player");
            }

            var pidnampics =
                new List<PlayerIdNamePic>
                {new PlayerIdNamePic {Id = pid1, Name = playername}, new PlayerIdNamePic {Id = pid2, Name = "Gunther"}};

            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid] = new GameData<Game, Player, Statistics>
            {
                Data =
                    GameLogicController.CreateNewGame(GameType.TeachMeInTutorial, pidnampics, guid, 900*1000, 4, 4, 10, 8, 3, new List<string>()),
                IsLocal = true,
                AiPlayers = new List<Guid>(),
                LocalPlayers = new List<Guid>()
            };

            AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>.Instance.SelectedAIIndex[1] = 0;

            // settingsGame is the Data object held in Games[guid], so the edits below change the
            // registered game directly.
            var settingsGame = GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data;
            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].LocalPlayers.Add(pid1);
            GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].AiPlayers.Add(pid2);
            settingsGame.Players[pid2].WorkerPerRound = 0;

            if (settingsGame.NetworkGameInfos == null)
            {
                settingsGame.NetworkGameInfos = new NetworkGameInfos();
            }

            // The prepared farm goes to whichever player the game reports as PlayerOneID.
            var player = settingsGame.Players[settingsGame.PlayerOneID];
            // Field 9 gets the feeding trough and 3 sheep, and field 3 (dwelling) 1 pig. These totals
            // match the pool counts and PlacedAnimals, so keep all three in step.
            player.Farm.RessourcePool.Ressources[RessourceType.Stone] = 4;
            player.Farm.RessourcePool.Animals[AnimalType.Sheep] = 3;
            player.Farm.RessourcePool.Animals[AnimalType.Pig] = 1;
            player.Farm.FarmFields[9].FutterTrog = true;
            player.Farm.FarmFields[9].CurrentAnimalsPresent[AnimalType.Sheep] = 3;
            player.Farm.FarmFields[3].CurrentAnimalsPresent[AnimalType.Pig] = 1;
            // Three border positions on player one's farm are marked occupied as part of the fixed
            // layout.
            player.Farm.FarmFieldBorders[28].Occupied = true;
            player.Farm.FarmFieldBorders[24].Occupied = true;
            player.Farm.FarmFieldBorders[29].Occupied = true;

            player.Farm.PlacedAnimals[AnimalType.Sheep] = 3;
            player.Farm.PlacedAnimals[AnimalType.Pig] = 1;

            // Capacity is recalculated only after the trough, animals and borders are in place, so
            // it reflects them; farm edits placed after this call would not be included.
            ddNet.Logic.ABV.Controllers.FarmController.RecalculateAnimalCapacity(player.Farm, settingsGame, false);
            // Fixed amounts are written into seven action fields' pools. Only the indexed entries
            // are overwritten, and every other entry keeps the value CreateNewGame gave it.
            settingsGame.ActionFields[ActionFieldType.Farm].RessourcePool.Ressources[RessourceType.Wood] = 2;
            settingsGame.ActionFields[ActionFieldType.Forestry].RessourcePool.Ressources[RessourceType.Wood] = 3;
            settingsGame.ActionFields[ActionFieldType.CollectionSite].RessourcePool.Ressources[RessourceType.Stone] = 2;
            settingsGame.ActionFields[ActionFieldType.EarnFarmFields].RessourcePool.Borders = 2;
            settingsGame.ActionFields[ActionFieldType.ClayPit].RessourcePool.Ressources[RessourceType.Reed] = 1;
            settingsGame.ActionFields[ActionFieldType.ClayPit].RessourcePool.Animals[AnimalType.Sheep] = 1;
            settingsGame.ActionFields[ActionFieldType.Breeding].RessourcePool.Animals[AnimalType.Sheep] = 1;
            settingsGame.ActionFields[ActionFieldType.Fishing].RessourcePool.Animals[AnimalType.Horse] = 1;
            settingsGame.ActionFields[ActionFieldType.Fishing].RessourcePool.Animals[AnimalType.Sheep] = 1;

            // From here on the method matches the other start paths, except that the callbacks use
            // settingsGame instead of looking the game up again.
            GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid = guid;
            settingsGame.Players[GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.PlayerTwoID].ImageUrl =
                "AI_0";
            settingsGame.Players[GameHolderBase<Game, Player, Statistics>.Instance.Games[guid].Data.PlayerOneID].ImageUrl =
                PlayerPrefs.GetString("ProfileImage", ddNetIdentityManager._.GamePrefix + "_STD");
            MenuScreenManagerBase<Game, Player, Statistics>.Instance.gameObject.SetActive(false);
            ((MenuManager) MenuScreenManagerBase<Game, Player, Statistics>.Instance).AdditionalBackgrounds.SetActive(
                false);
            
            MainGameScreenManager.Instance.gameObject.SetActive(true);
            MainGameScreenManager.Instance.AdditionalCanvas.SetActive(true);
            MainGameScreenManager.Instance.InitGameScreen(false, true, guid).Done(() => {
                zfTransitionQueueManager.Instance.Play("PlayStart", () => {
                    MainGameScreenManager.Instance.TutorialStep = 44;
                    GameLogicController.FillPhase(settingsGame, MessageManager.Instance);
                    settingsGame.MetaGameInfos.NextTurnDueTime = ServerTimeHolder.Instance.Time + settingsGame.MetaGameInfos.TimeForTurn;
                    MainGameScreenManager._.AdvanceTutorial();
                    def.Resolve();
                });
            });
        }
    }
}
