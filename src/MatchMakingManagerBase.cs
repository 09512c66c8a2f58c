using ddNet.BaseLogic.BaseModel;

/// <summary>
/// Making games with other players: each game says how it invites a player to a game.
/// </summary>
public abstract class MatchMakingManagerBase<G, P, S> : zfMonoBehaviourSingleton<MatchMakingManagerBase<G, P, S>>
    where G : IBaseGame<G, P, S>
    where P : IBasePlayer<P, S>
    where S : IGameStatistics
{
    /// <summary>Invites the player with this id to a new game.</summary>
    public abstract void InvitePlayerForGame(string playerid);
}
