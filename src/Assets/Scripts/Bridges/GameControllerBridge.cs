using System;
using ddNet.BaseLogic.BaseController;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;

namespace Assets.Scripts.Bridges
{
    /// <summary>
    /// Static entry points that forward game start and surrender to the game logic controller.
    /// </summary>
    public static class GameControllerBridge
    {
        public static void StartGame(Game game, IMessageManagerBase mm)
        {
            // A fresh controller instance is created for every game start.
            new GameLogicController().StartGame(game, mm);

        }
        /// <summary>
        /// Surrender is handled by a static call on the controller with the surrendering player's
        /// id.
        /// </summary>
        public static void Surrender(Game data, Guid surrenderid, MessageManager instance)
        {
            GameLogicController.Surrender(data, surrenderid, instance);
        }

        /// <summary>
        /// The computer plays the player from now on: the player is shown as a computer player,
        /// its name marked " (AI)" as the computer's seats are named, and is one of the game's
        /// computer players (in a game on this device the AI moves for it).
        /// </summary>
        public static void AiTakeOver(Game data, Guid takeOverId, MessageManager instance)
        {
            Player player;
            if (data.Players.TryGetValue(takeOverId, out player) && (player.Name == null || !player.Name.Contains("(")))
            {
                player.Name += " (AI)";
            }
            GameData<Game, Player, Statistics> gameData;
            if (GameHolder.Instance.Games.TryGetValue(data.Id, out gameData) && !gameData.AiPlayers.Contains(takeOverId))
            {
                gameData.AiPlayers.Add(takeOverId);
            }
        }

        public static void RequestEndTurn(Game data, Guid playerid)
        {
        }
    }
}
