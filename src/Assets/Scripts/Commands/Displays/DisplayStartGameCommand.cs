/*
 * Creates the game data for a new match. CreateGameData casts the extra settings to
 * ABVAdditionalGameData and passes them, with the base class's stored parameters, to
 * GameLogicController.CreateNewGame, then wraps the result with the local flag. InitAIs is
 * overridden with an empty body, so this type does no AI setup of its own at that step.
 */
using System;
using Assets.Scripts.AIBehaveRuntime;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.MatchMaking;
using ddNet.Logic.ABV.AI;
using ddNet.Logic.ABV.Model;

namespace Assets.Scripts.Commands.Displays {
    internal class DisplayStartGameCommand : DisplayStartGameCommandBase<Game, Player, Statistics> {
        public DisplayStartGameCommand(bool local, GameType gameType, Guid[] aiplayers, System.Collections.Generic.List<PlayerIdNamePic> playerIdNamePics,
            Guid[] localplayers, Guid gameid, int turntimeminutes, IAdditionalGameData additionalGameData) : base(local, gameType, aiplayers, playerIdNamePics, localplayers, gameid, turntimeminutes, additionalGameData) {
        }

        protected override GameData<Game, Player, Statistics> CreateGameData() {
            // The cast fails unless additionalGameData is an ABVAdditionalGameData.
            var _additionalData = (ABVAdditionalGameData) additionalGameData;
            var game = ddNet.Logic.ABV.Controllers.GameLogicController.CreateNewGame(gameType, PlayerIdNamePics, gameId, turntimeminutes, _additionalData.FarmFieldExpansions, _additionalData.StallStallungen, _additionalData.FutterTrogCount, _additionalData.RoundAmount, _additionalData.WorkersAmount, _additionalData.SelectedBuildings);
            // The AI and local player lists start empty; this method does not copy the
            // constructor's aiplayers and localplayers arrays into them.
            return new GameData<Game, Player, Statistics>{ Data = game, IsLocal = local, AiPlayers = new System.Collections.Generic.List<Guid>(), LocalPlayers = new System.Collections.Generic.List<Guid>() };
        }

        protected override void InitAIs(Guid guid)
        {
        }
    }
}
