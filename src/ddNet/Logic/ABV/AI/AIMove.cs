/*
 * Holds one move as a kind plus the fields that kind needs, so the AIs can build a list of
 * candidate moves, try each on a copy of the game and then send the one they pick. The factory
 * methods set Kind and only the fields that kind reads; all other fields keep their defaults. Send
 * turns the move into the message manager's Request* call for the live game, while Apply calls
 * GameLogicController on a given game, which is how RulesProbe tries the move on a copy first.
 * Neither method changes the move, so the same object can be applied to a copy and then sent.
 */
using System;
using System.Collections.Generic;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.AI
{
    /// <summary>
    /// One move of a player: sent as the message manager's Request* call, or tried on a copy of
    /// the game through GameLogicController (see RulesProbe).
    /// </summary>
    internal class AIMove
    {
        /// <summary>
        /// Kind decides which fields Send and Apply read and which call they make; each kind has
        /// exactly one factory below.
        /// </summary>
        internal enum MoveKind
        {
            PlaceWorker,
            PlaceObjects,
            Done,
            Direction,
            Ressource,
            Animal,
            Building,
            Optional,
            PlaceAnimal,
            EndAction,
            EndTurn
        }

        /// <summary>
        /// Only the fields matching Kind are meaningful; for example Ids stays null unless Kind is
        /// PlaceObjects.
        /// </summary>
        internal MoveKind Kind;
        internal ActionFieldType Field;
        internal List<int> Ids;
        internal BorderDirection Direction;
        internal RessourceType Ressource;
        internal AnimalType Animal;
        internal BuildingType Building;
        internal bool Answer;
        /// <summary>
        /// Used only by PlaceAnimal: ABVTestAI sets Amount to the smaller of the field's free room
        /// and the unplaced count, so with room 3 and 5 unplaced sheep it is 3.
        /// </summary>
        internal int Amount;
        internal int TargetField;

        /// <summary>
        /// The template word the move was read from (ABVTemplateAI), null otherwise.
        /// </summary>
        internal string Token;

        internal static AIMove Worker(ActionFieldType field) { return new AIMove { Kind = MoveKind.PlaceWorker, Field = field }; }

        internal static AIMove Objects(List<int> ids) { return new AIMove { Kind = MoveKind.PlaceObjects, Ids = ids }; }

        internal static AIMove CompleteDone() { return new AIMove { Kind = MoveKind.Done }; }

        internal static AIMove Side(BorderDirection direction) { return new AIMove { Kind = MoveKind.Direction, Direction = direction }; }

        internal static AIMove ChooseRessource(RessourceType ressource) { return new AIMove { Kind = MoveKind.Ressource, Ressource = ressource }; }

        internal static AIMove ChooseAnimal(AnimalType animal) { return new AIMove { Kind = MoveKind.Animal, Animal = animal }; }

        internal static AIMove ChooseBuilding(BuildingType building) { return new AIMove { Kind = MoveKind.Building, Building = building }; }

        internal static AIMove Optional(bool answer) { return new AIMove { Kind = MoveKind.Optional, Answer = answer }; }

        /// <summary>
        /// Kind, Amount and the target field id are set together here because Send and Apply read
        /// all three for a PlaceAnimal move.
        /// </summary>
        internal static AIMove PlaceAnimal(AnimalType animal, int amount, int targetField)
        {
            return new AIMove { Kind = MoveKind.PlaceAnimal, Animal = animal, Amount = amount, TargetField = targetField };
        }

        internal static AIMove EndAction() { return new AIMove { Kind = MoveKind.EndAction }; }

        internal static AIMove EndTurn() { return new AIMove { Kind = MoveKind.EndTurn }; }

        /// <summary>
        /// Sends the move as the player's request.
        /// </summary>
        internal void Send(Guid playerId, IABVMessageManager mm)
        {
            // Kinds not listed send nothing; every value of MoveKind currently has a case.
            switch (Kind)
            {
                case MoveKind.PlaceWorker: mm.RequestPlaceWorker(playerId, Field); break;
                // A new list is passed so the receiver cannot alter this move's Ids, which may
                // still be tried or sent again.
                case MoveKind.PlaceObjects: mm.RequestCompleteActionPlaceObject(playerId, new List<int>(Ids)); break;
                case MoveKind.Done: mm.RequestCompleteActionDone(playerId); break;
                case MoveKind.Direction: mm.RequestCompleteActionDirection(playerId, Direction); break;
                case MoveKind.Ressource: mm.RequestCompleteActionChooseRessource(playerId, Ressource); break;
                case MoveKind.Animal: mm.RequestCompleteActionChooseAnimal(playerId, Animal); break;
                case MoveKind.Building: mm.RequestCompleteActionChooseBuilding(playerId, Building); break;
                case MoveKind.Optional: mm.RequestCompleteActionOptional(playerId, Answer); break;
                case MoveKind.PlaceAnimal: mm.RequestPlaceAnimal(playerId, Animal, Amount, TargetField); break;
                case MoveKind.EndAction: mm.RequestEndAction(playerId); break;
                case MoveKind.EndTurn: mm.RequestEndTurn(playerId); break;
            }
        }

        /// <summary>
        /// Makes the move on game directly (the rules refuse it when it is not allowed).
        /// </summary>
        internal void Apply(Game game, Guid playerId, IABVMessageManager mm)
        {
            // mm here is the probe manager when RulesProbe.Try calls this, so the rules' callbacks
            // reach the probe instead of the client.
            switch (Kind)
            {
                case MoveKind.PlaceWorker: GameLogicController.PlaceWorker(game, Field, playerId, mm); break;
                case MoveKind.PlaceObjects: GameLogicController.CompleteActionPlaceObjects(game, playerId, new List<int>(Ids), mm); break;
                case MoveKind.Done: GameLogicController.CompleteActionDone(game, playerId, mm); break;
                case MoveKind.Direction: GameLogicController.CompleteActionChooseDirection(game, playerId, Direction, mm); break;
                case MoveKind.Ressource: GameLogicController.CompleteActionChooseRessource(game, playerId, Ressource, mm); break;
                case MoveKind.Animal: GameLogicController.CompleteActionChooseAnimal(game, playerId, Animal, mm); break;
                case MoveKind.Building: GameLogicController.CompleteActionChooseBuilding(game, playerId, Building, mm); break;
                case MoveKind.Optional: GameLogicController.CompleteActionOptional(game, playerId, Answer, mm); break;
                // GameLogicController.PlaceAnimal takes the target field before the amount, the
                // reverse of RequestPlaceAnimal's order in Send.
                case MoveKind.PlaceAnimal: GameLogicController.PlaceAnimal(game, playerId, Animal, TargetField, Amount, mm); break;
                case MoveKind.EndAction: GameLogicController.EndAction(game, playerId, mm); break;
                case MoveKind.EndTurn: GameLogicController.EndTurn(game, playerId, mm); break;
            }
        }
    }
}
