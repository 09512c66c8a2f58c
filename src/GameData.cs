using System;
using System.Collections.Generic;

/// <summary>
/// One game the client holds: the game itself, whether it is played on this device only, and
/// which of its players the computer plays and which sit at this device.
/// </summary>
public class GameData<G, P, S>
{
    public G Data;

    /// <summary>
    /// True for a game played on this device only (against the computer or in the tutorial):
    /// requests are then applied here instead of being sent to the server.
    /// </summary>
    public bool IsLocal;

    /// <summary>
    /// Players the computer moves for; checked only in local games.
    /// </summary>
    public List<Guid> AiPlayers = new List<Guid>();

    /// <summary>
    /// Players who move at this device.
    /// </summary>
    public List<Guid> LocalPlayers = new List<Guid>();
}
