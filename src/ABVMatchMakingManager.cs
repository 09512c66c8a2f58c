/*
 * Binds the matchmaking base class to this game's Game, Player and Statistics types.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;

public class ABVMatchMakingManager : MatchMakingManagerBase<Game, Player, Statistics> {
    public override void InvitePlayerForGame(string playerid){
        
    }
}
