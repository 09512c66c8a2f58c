using System;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "Complete action choose ressource" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestCompleteActionChooseRessourceSignal
    {
        public Guid GameId { get; set; }

        public RessourceType RessourceType { get; set; }
    }
}
