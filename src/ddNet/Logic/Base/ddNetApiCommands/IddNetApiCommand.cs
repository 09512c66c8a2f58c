using System;

namespace ddNet.Logic.Base.ddNetApiCommands
{
    /// <summary>
    /// A call of the server's web API (WebServiceHelper.ApiCall posts it to api/&lt;type name&gt;).
    /// </summary>
    public interface IddNetApiCommand
    {
        /// <summary>The game the call is about; empty when none.</summary>
        Guid GameId { get; set; }
    }
}
