/*
 * Rebuilds a replay's starting game from recorded data. CreateGameData reads the two players in
 * recorded order along with the ABV-specific settings and creates a fresh Replay game through
 * GameLogicController. It marks the signed-in user as a local player only when that user took
 * part. As a side effect it also activates the game screen's additional canvas.
 */
using System.Collections.Generic;
using Assets.Scripts.GameScreen;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.MatchMaking;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;

namespace Assets.Scripts.Commands.Displays {
    class DisplayReplayGameCommand : DisplayReplayGameCommandBase<Game, Player, Statistics> {
        public DisplayReplayGameCommand(GameReplayData data)
            : base(data) {
        }

        protected override GameData<Game, Player, Statistics> CreateGameData() {
            // PlayerOrder must hold at least two ids, each present in PlayerDict, and this order
            // becomes the player order passed to CreateNewGame.
            var player0 = data.PlayerDict[data.PlayerOrder[0]];
            var player1 = data.PlayerDict[data.PlayerOrder[1]];
            // The cast fails unless the replay's additional data is an ABVAdditionalGameData.
            var additionalData = (ABVAdditionalGameData)data.AdditionalGameData;
            var pidnampic = new List<PlayerIdNamePic> { new PlayerIdNamePic {
                Id = data.PlayerOrder[0],
                ImageUrl = player0.ProfilePic,
                Name = player0.Name
            }, new PlayerIdNamePic {
                Id = data.PlayerOrder[1],
                ImageUrl = player1.ProfilePic,
                Name = player1.Name
            } };
            // The turn time is the constant 30 rather than a recorded value, while the board
            // settings come from the replay; AiPlayers stays empty.
            var gamedata = new GameData<Game, Player, Statistics> { Data = GameLogicController.CreateNewGame(GameType.Replay, pidnampic, data.GameId, 30, additionalData.FarmFieldExpansions, additionalData.StallStallungen, additionalData.FutterTrogCount, additionalData.RoundAmount, additionalData.WorkersAmount, additionalData.SelectedBuildings), IsLocal = true, AiPlayers = new List<System.Guid>(), LocalPlayers = new List<System.Guid>() };
            // A viewer who was not one of the game's players gets no local player, so LocalPlayers
            // stays empty.
            if (gamedata.Data.Players.ContainsKey(ddNetIdentityManager._.ddNetId)) {
                gamedata.LocalPlayers.Add(ddNetIdentityManager._.ddNetId);
            }
            MainGameScreenManager._.AdditionalCanvas.SetActive(true);
            return gamedata;
        }

    }
}
