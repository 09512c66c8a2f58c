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

        public static void AiTakeOver(Game data, Guid takeOverId, MessageManager instance)
        {
        }

        public static void RequestEndTurn(Game data, Guid playerid)
        {
        }
    }
}
