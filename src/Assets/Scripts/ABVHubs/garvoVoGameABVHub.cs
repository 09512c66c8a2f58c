/*
 * Client-side hub for game commands that the player sends while in a match. Each public method
 * wraps one request signal. It passes that signal to the base class's Execute with an operation
 * name and a fresh Guid. It returns a promise of GameCommandReplySignal, so callers chain handlers
 * with Done rather than blocking. The methods share no state and can be called in any order. What
 * the hub does with the name and Guid lives in GameHubBase.
 */
namespace Assets.Scripts.ABVHubs
{
    using Assets._GarvoVoLibs.Net.SignalRHubs;
    using ddNet.Logic.ABV.Messages.Signals.ToServer;
    using ddNet.Logic.ABV.Model;
    using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
    using Promises;
    using System;

    /// <summary>
    /// The two generic arguments fix the reply signal types the base uses for a single game and for
    /// the player's list of games.
    /// </summary>
    public class garvoVoGameABVHub : GameHubBase<GameReplySignal<Game>, MyGamesReplySignal<Game>>
    {
        /// <summary>
        /// The hub name is passed to the base as a string and is not derived from the class name.
        /// Renaming the class leaves it unchanged.
        /// </summary>
        public garvoVoGameABVHub() : base("garvoVoGameABVHub")
        {
        }

        /// <summary>
        /// Execute takes the reply type first and the request signal type second. The first
        /// argument is the operation name, here identical to the method name.
        /// </summary>
        public Promise<GameCommandReplySignal> RequestCompleteActionChooseBuilding(RequestCompleteActionChooseBuildingSignal signal)
        {
            // Guid.NewGuid() runs on every call, so two identical signals sent one after another
            // still carry different Guids.
            return this.Execute<GameCommandReplySignal, RequestCompleteActionChooseBuildingSignal>("RequestCompleteActionChooseBuilding", signal, Guid.NewGuid());
        }
        
        public Promise<GameCommandReplySignal> RequestCompleteActionChooseAnimal(RequestCompleteActionChooseAnimalSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestCompleteActionChooseAnimalSignal>("RequestCompleteActionChooseAnimal", signal, Guid.NewGuid());
        }
        
        /// <summary>
        /// Same pattern as the other methods. Only the signal type and the operation name string
        /// differ between them.
        /// </summary>
        public Promise<GameCommandReplySignal> RequestCompleteActionOptional(RequestCompleteActionOptionalSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestCompleteActionOptionalSignal>("RequestCompleteActionOptional", signal, Guid.NewGuid());
        }
        
        public Promise<GameCommandReplySignal> RequestAdditionalAction(RequestAdditionalActionSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestAdditionalActionSignal>("RequestAdditionalAction", signal, Guid.NewGuid());
        }
        
        /// <summary>
        /// The operation name string is a literal written to match this method name, "Trough"
        /// included. Renaming the method does not update it.
        /// </summary>
        public Promise<GameCommandReplySignal> RequestCompleteMoveStallTrough(RequestCompleteMoveStallTroughSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestCompleteMoveStallTroughSignal>("RequestCompleteMoveStallTrough", signal, Guid.NewGuid());
        }
        
        /// <summary>
        /// "Ressource" is spelled the same in the method, the signal type and the string. The
        /// string has to be edited on its own if it ever needs to change.
        /// </summary>
        public Promise<GameCommandReplySignal> RequestCompleteActionChooseRessource(RequestCompleteActionChooseRessourceSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestCompleteActionChooseRessourceSignal>("RequestCompleteActionChooseRessource", signal, Guid.NewGuid());
        }
        
        public Promise<GameCommandReplySignal> RequestCompleteActionDirection(RequestCompleteActionDirectionSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestCompleteActionDirectionSignal>("RequestCompleteActionDirection", signal, Guid.NewGuid());
        }
        
        public Promise<GameCommandReplySignal> RequestCompleteActionDone(RequestCompleteActionDoneSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestCompleteActionDoneSignal>("RequestCompleteActionDone", signal, Guid.NewGuid());
        }
        
        public Promise<GameCommandReplySignal> RequestCompleteActionPlaceObject(RequestCompleteActionPlaceObjectSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestCompleteActionPlaceObjectSignal>("RequestCompleteActionPlaceObject", signal, Guid.NewGuid());
        }
        
        /// <summary>
        /// RequestEndAction and RequestEndTurn send different operation names, even though both
        /// reply with the same GameCommandReplySignal type.
        /// </summary>
        public Promise<GameCommandReplySignal> RequestEndAction(RequestEndActionSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestEndActionSignal>("RequestEndAction", signal, Guid.NewGuid());
        }
        
        public Promise<GameCommandReplySignal> RequestEndTurn(RequestEndTurnSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestEndTurnSignal>("RequestEndTurn", signal, Guid.NewGuid());
        }
        
        public Promise<GameCommandReplySignal> RequestPlaceAnimal(RequestPlaceAnimalSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestPlaceAnimalSignal>("RequestPlaceAnimal", signal, Guid.NewGuid());
        }
        
        public Promise<GameCommandReplySignal> RequestPlaceWorker(RequestPlaceWorkerSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestPlaceWorkerSignal>("RequestPlaceWorker", signal, Guid.NewGuid());
        }
        
        /// <summary>
        /// Like every method here, this returns the promise straight away without waiting for a
        /// reply. Any error has to be handled on the returned promise.
        /// </summary>
        public Promise<GameCommandReplySignal> RequestRemoveAnimal(RequestRemoveAnimalSignal signal)
        {
            return this.Execute<GameCommandReplySignal, RequestRemoveAnimalSignal>("RequestRemoveAnimal", signal, Guid.NewGuid());
        }

    }
}
