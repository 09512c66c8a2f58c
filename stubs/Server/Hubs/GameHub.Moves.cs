// Stand-in for the game's server: the game hub's moves. Each is applied with the project's own
// GameLogicController to the game held here; a move the rules refuse fails the call. An allowed
// move is the Request*Message the rules record for it, and that message goes to the other player
// only, through the feed. After a worker's action ends, and when a round changes, the animals of
// both farms follow as an AnimalSnapshotMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Messages.Messages;
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.Base.ddNetMessaging;

namespace GameServer
{
    public partial class GameHub
    {
        public GameCommandReplySignal RequestPlaceWorker(Caller caller, RequestPlaceWorkerSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) => GameLogicController.PlaceWorker(g, signal.ActionFieldType, p, mm));
        }

        public GameCommandReplySignal RequestEndAction(Caller caller, RequestEndActionSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) => GameLogicController.EndAction(g, p, mm));
        }

        public GameCommandReplySignal RequestEndTurn(Caller caller, RequestEndTurnSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) => GameLogicController.EndTurn(g, p, mm));
        }

        public GameCommandReplySignal RequestPlaceAnimal(Caller caller, RequestPlaceAnimalSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) =>
                GameLogicController.PlaceAnimal(g, p, signal.AnimalType, signal.TargetFarmField, signal.Amount, mm));
        }

        public GameCommandReplySignal RequestRemoveAnimal(Caller caller, RequestRemoveAnimalSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) =>
                GameLogicController.RemoveAnimal(g, p, signal.AnimalType, signal.TargetFarmField, signal.Amount, mm));
        }

        public GameCommandReplySignal RequestCompleteActionPlaceObject(Caller caller, RequestCompleteActionPlaceObjectSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) =>
                GameLogicController.CompleteActionPlaceObjects(g, p, signal.TargetObjectIds ?? new List<int>(), mm));
        }

        public GameCommandReplySignal RequestCompleteActionDone(Caller caller, RequestCompleteActionDoneSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) => GameLogicController.CompleteActionDone(g, p, mm));
        }

        public GameCommandReplySignal RequestCompleteActionDirection(Caller caller, RequestCompleteActionDirectionSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) =>
                GameLogicController.CompleteActionChooseDirection(g, p, signal.BorderDirection, mm));
        }

        public GameCommandReplySignal RequestCompleteActionChooseRessource(Caller caller, RequestCompleteActionChooseRessourceSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) =>
                GameLogicController.CompleteActionChooseRessource(g, p, signal.RessourceType, mm));
        }

        public GameCommandReplySignal RequestCompleteActionChooseAnimal(Caller caller, RequestCompleteActionChooseAnimalSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) =>
                GameLogicController.CompleteActionChooseAnimal(g, p, signal.TargetAnimalType, mm));
        }

        public GameCommandReplySignal RequestCompleteActionChooseBuilding(Caller caller, RequestCompleteActionChooseBuildingSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) =>
                GameLogicController.CompleteActionChooseBuilding(g, p, signal.TargetBuildingType, mm));
        }

        public GameCommandReplySignal RequestCompleteActionOptional(Caller caller, RequestCompleteActionOptionalSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) => GameLogicController.CompleteActionOptional(g, p, signal.Answer, mm));
        }

        public GameCommandReplySignal RequestCompleteMoveStallTrough(Caller caller, RequestCompleteMoveStallTroughSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) =>
                GameLogicController.CompleteActionMoveStallTrough(g, p, signal.FromId, signal.ToId, signal.IsThrough, mm));
        }

        public GameCommandReplySignal RequestAdditionalAction(Caller caller, RequestAdditionalActionSignal signal, Guid requestId)
        {
            return Move(caller, signal.GameId, (g, p, mm) => GameLogicController.AdditionalAction(g, p, signal.ActionType, mm));
        }

        /// <summary>
        /// Applies the caller's move. The turn clock starts again when the player on the move
        /// changes or a worker's action or a turn ends; an ended game is ranked.
        /// </summary>
        private GameCommandReplySignal Move(Caller caller, Guid gameId, Action<Game, Guid, IABVMessageManager> move)
        {
            var game = PlayersGame(caller, gameId);
            if (game.MetaGameInfos.GameEnded)
            {
                throw new InvalidOperationException("the game has ended");
            }
            var mm = new ABVDummyMessageManager();
            var me = caller.Account.Id;
            var before = Recorded(game).Count;
            var onMove = game.CurrentPlayer;
            var round = game.CurrentRound;
            move(game, me, mm);
            var moves = Recorded(game).Skip(before).ToList();
            if (moves.Count == 0)
            {
                throw new InvalidOperationException("the rules refuse this move");
            }
            var opponent = Opponent(game, me);
            foreach (var message in moves)
            {
                feed.Push(opponent, gamePrefix, message);
            }
            if (game.CurrentRound != round || game.MetaGameInfos.GameEnded)
            {
                var snapshot = new AnimalSnapshotMessage(game);
                feed.Push(caller.Account, gamePrefix, snapshot);
                feed.Push(opponent, gamePrefix, snapshot);
            }
            else if (moves.Any(m => m is RequestEndActionMessage))
            {
                feed.Push(opponent, gamePrefix, new AnimalSnapshotMessage(game));
            }
            if (game.MetaGameInfos.GameEnded)
            {
                Ended(game);
            }
            else if (game.CurrentPlayer != onMove || moves.Any(m => m is RequestEndActionMessage || m is RequestEndTurnMessage))
            {
                game.MetaGameInfos.NextTurnDueTime = DateTime.UtcNow + game.MetaGameInfos.TimeForTurn;
            }
            return new GameCommandReplySignal();
        }

        private static List<ddNetMessageBase> Recorded(Game game)
        {
            return game.TurnSteps.SelectMany(s => s.Actions).ToList();
        }
    }
}
