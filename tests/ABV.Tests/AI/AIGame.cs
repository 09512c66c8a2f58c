using System;
using System.Collections.Generic;
using System.Linq;
using ABV.Tests.Rules;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.ABV.AI;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;

namespace ABV.Tests.AI
{
    /// <summary>
    /// A game of two AIs run the way the client runs a local game: each callback of the logic is
    /// queued and handed, once the current call has returned, to the Do* method of the AI whose
    /// player it concerns (as the Display*/Interaction* commands do); each Request* move of an AI
    /// goes to GameLogicController at once. A move the rules do not record was refused.
    /// </summary>
    public class AIGame
    {
        /// <summary>
        /// Passed to every controller call and every AI Do* call, so all moves of both AIs are
        /// recorded here; MovesOf reads them back through ArgsOf.
        /// </summary>
        public readonly RecordingMessageManager Messages = new RecordingMessageManager();
        public readonly Game Game;
        /// <summary>
        /// One entry per move after which no TurnStep gained an action: the request name, then its
        /// arguments separated by spaces, with a List&lt;int&gt; joined by commas, e.g.
        /// "RequestCompleteActionPlaceObject &lt;guid&gt; 3,4".
        /// </summary>
        public readonly List<string> Refused = new List<string>();
        /// <summary>
        /// One and Two key both the ais dictionary and Game.Players; One takes the first seat.
        /// </summary>
        public readonly Guid One = Guid.NewGuid();
        public readonly Guid Two = Guid.NewGuid();
        /// <summary>
        /// Set only when Route sees DisplayEndGame; it stays false if Run stops at maxSteps first.
        /// </summary>
        public bool Ended;

        private readonly Dictionary<Guid, IabvAI> ais = new Dictionary<Guid, IabvAI>();
        /// <summary>
        /// Deferred AI calls, run first in, first out by Run. A Request* sent from inside a
        /// dequeued call is handled at once through Move and may queue further calls.
        /// </summary>
        private readonly Queue<Action> queue = new Queue<Action>();

        public AIGame(IabvAI one, IabvAI two)
        {
            var seats = new List<PlayerIdNamePic> { new PlayerIdNamePic { Id = One, Name = "One" }, new PlayerIdNamePic { Id = Two, Name = "Two" } };
            // A local game with the expansion-one buildings. The numeric settings are the same
            // ones AccountTests.NewGame uses.
            Game = GameLogicController.CreateNewGame(GameType.Local, seats, Guid.NewGuid(), 30, 4, 4, 10, 8, 3,
                BuildingController.GetExpansion1Buildings());
            ais[One] = one;
            ais[Two] = two;
            // Installed before Run calls StartGame, so the first callbacks of the game already
            // reach Route and queue the first AI calls.
            Messages.OnCall = Route;
        }

        /// <summary>
        /// Starts the game and hands on the callbacks until none is left or maxSteps were handed.
        /// </summary>
        public void Run(int maxSteps)
        {
            new GameLogicController().StartGame(Game, Messages);
            // Each step may queue more calls. The loop ends when the queue is empty or after
            // maxSteps calls.
            for (var step = 0; step < maxSteps && queue.Count > 0; step++)
            {
                queue.Dequeue()();
            }
        }

        /// <summary>
        /// The moves a player made, in order.
        /// </summary>
        public IEnumerable<object[]> MovesOf(string request, Guid player)
        {
            // Move also reads a[0] as the player of every request, so the cast holds for each
            // recorded Request*.
            return Messages.ArgsOf(request).Where(a => (Guid)a[0] == player);
        }

        private void Route(string name, object[] a)
        {
            // Moves come from an AI during a dequeued call and are applied at once, unlike the
            // callbacks below, which wait in the queue.
            if (name.StartsWith("Request"))
            {
                Move(name, a);
                return;
            }
            switch (name)
            {
                case "DisplayWorkPhase":
                    // The AI is asked to place a worker only when a[1] is true.
                    if ((bool)a[1])
                    {
                        Later((Guid)a[0], (ai, p) => ai.DoPlaceWorker(Game, p, Messages));
                    }
                    break;
                case "DisplayActionDone":
                    Later((Guid)a[0], (ai, p) => ai.DoActionDone(Game, p, Messages));
                    break;
                case "DisplayAnimalPlaced":
                case "DisplayAnimalRemoved":
                    // AnimalRemoved always queues a call; AnimalPlaced queues one only when a[4]
                    // is false.
                    if (name == "DisplayAnimalRemoved" || !(bool)a[4])
                    {
                        Later((Guid)a[0], (ai, p) =>
                        {
                            // The phase is read when the queued call runs, not when the callback
                            // arrived.
                            if (Game.GamePhase == GamePhase.BreedingPhase)
                                ai.DoBreedingPhase(Game, p, Messages);
                            else
                                ai.DoActionDone(Game, p, Messages);
                        });
                    }
                    break;
                case "DisplayBreeding":
                    // The index that holds the player differs per callback: a[0], a[1] or a[2].
                    // Each cast must follow that callback's argument order.
                    Later((Guid)a[1], (ai, p) => ai.DoBreedingPhase(Game, p, Messages));
                    break;
                case "InteractionPlaceBorder":
                    Later((Guid)a[2], (ai, p) => ai.DoPlaceBorders(Game, p, Messages));
                    break;
                case "InteractionPlaceFutterTrog":
                    Later((Guid)a[2], (ai, p) => ai.DoPlaceFutterTrog(Game, p, Messages));
                    break;
                case "InteractionUpgradeStall":
                    Later((Guid)a[2], (ai, p) => ai.DoUpgradeStall(Game, p, Messages));
                    break;
                case "InteractionUpgradeWohnhuette":
                    Later((Guid)a[1], (ai, p) => ai.DoUpgradeWohnhuette(Game, p, Messages));
                    break;
                case "InteractionPlaceBuilding":
                    Later((Guid)a[1], (ai, p) => ai.DoPlaceBuilding(Game, p, Messages));
                    break;
                case "InteractionChooseSpecialBuilding":
                    Later((Guid)a[1], (ai, p) => ai.DoChooseSpecialBuilding(Game, p, Messages));
                    break;
                case "InteractionEarnFarmFields":
                    Later((Guid)a[0], (ai, p) => ai.DoEarnFarmField(Game, p, Messages));
                    break;
                case "InteractionOptional":
                    Later((Guid)a[1], (ai, p) => ai.DoOptional(Game, p, Messages));
                    break;
                case "InteractionPayWoodStone":
                    // a[0] is read inside the closure, when the queued call runs.
                    Later((Guid)a[1], (ai, p) => ai.DoPayRessource(Game, p, (int)a[0], Messages));
                    break;
                case "InteractionPlayerChoseAnimal":
                    Later((Guid)a[1], (ai, p) => ai.DoPlayerEarnChosenAnimal(Game, p, (List<AnimalType>)a[0], Messages));
                    break;
                case "InteractionPlayerPayChosenAnimal":
                    Later((Guid)a[1], (ai, p) => ai.DoPlayerPayChosenAnimal(Game, p, (List<AnimalType>)a[0], Messages));
                    break;
                case "DisplayEndGame":
                    // Only marks the end. Calls still queued keep running until the queue is empty
                    // or maxSteps is reached; names not listed here are ignored.
                    Ended = true;
                    break;
            }
        }

        private void Later(Guid player, Action<IabvAI, Player> call)
        {
            // The AI and the Player are looked up by id only when the call runs. An id missing
            // from either dictionary throws KeyNotFoundException at that point.
            queue.Enqueue(() => call(ais[player], Game.Players[player]));
        }

        private void Move(string name, object[] a)
        {
            var player = (Guid)a[0];
            // The action count before the move; the check below treats a move as refused when this
            // total has not grown.
            var moves = Game.TurnSteps.Sum(s => s.Actions.Count);
            switch (name)
            {
                case "RequestPlaceWorker": GameLogicController.PlaceWorker(Game, (ActionFieldType)a[1], player, Messages); break;
                case "RequestEndAction": GameLogicController.EndAction(Game, player, Messages); break;
                case "RequestEndTurn": GameLogicController.EndTurn(Game, player, Messages); break;
                case "RequestPlaceAnimal": GameLogicController.PlaceAnimal(Game, player, (AnimalType)a[1], (int)a[3], (int)a[2], Messages); break;
                case "RequestRemoveAnimal": GameLogicController.RemoveAnimal(Game, player, (AnimalType)a[1], (int)a[2], (int)a[3], Messages); break;
                case "RequestCompleteActionPlaceObject": GameLogicController.CompleteActionPlaceObjects(Game, player, (List<int>)a[1], Messages); break;
                case "RequestCompleteActionDone": GameLogicController.CompleteActionDone(Game, player, Messages); break;
                case "RequestCompleteActionDirection": GameLogicController.CompleteActionChooseDirection(Game, player, (BorderDirection)a[1], Messages); break;
                case "RequestCompleteActionChooseRessource": GameLogicController.CompleteActionChooseRessource(Game, player, (RessourceType)a[1], Messages); break;
                case "RequestCompleteActionChooseBuilding": GameLogicController.CompleteActionChooseBuilding(Game, player, (BuildingType)a[1], Messages); break;
                case "RequestCompleteActionChooseAnimal": GameLogicController.CompleteActionChooseAnimal(Game, player, (AnimalType)a[1], Messages); break;
                case "RequestCompleteActionOptional": GameLogicController.CompleteActionOptional(Game, player, (bool)a[1], Messages); break;
            }
            // A request name that no case matches also leaves the count unchanged, so it is listed
            // as refused.
            if (Game.TurnSteps.Sum(s => s.Actions.Count) == moves)
            {
                // A null argument becomes an empty word in the entry.
                Refused.Add(name + " " + string.Join(" ", a.Select(x => x is List<int> l ? string.Join(",", l) : x?.ToString())));
            }
        }
    }
}
