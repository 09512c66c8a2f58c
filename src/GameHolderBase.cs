using System;
using System.Collections.Generic;

/// <summary>
/// Holds every game the client knows, by game id, and which of them is open on the game screen.
/// </summary>
public class GameHolderBase<G, P, S> : zfMonoBehaviourSingleton<GameHolderBase<G, P, S>>
{
    public Dictionary<Guid, GameData<G, P, S>> Games = new Dictionary<Guid, GameData<G, P, S>>();

    /// <summary>
    /// The game open on the game screen; Guid.Empty while none is.
    /// </summary>
    public Guid CurrentGameGuid { get; set; }

    /// <summary>
    /// The open game's data, or null when no game is open or the open id is not held.
    /// </summary>
    public GameData<G, P, S> GetCurrentGameData()
    {
        GameData<G, P, S> data;
        return Games.TryGetValue(CurrentGameGuid, out data) ? data : null;
    }
}
