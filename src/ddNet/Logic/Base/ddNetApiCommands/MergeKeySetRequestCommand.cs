using System;

namespace ddNet.Logic.Base.ddNetApiCommands
{
    /// <summary>
    /// Asks the server for the key that lets another device take over the signed-in account.
    /// </summary>
    public class MergeKeySetRequestCommand : IddNetApiCommand
    {
        public Guid GameId { get; set; }
    }
}
