using Assets.Scripts.GameScreen;
using garvoVo.Logic.ABV.Model;

public class ABVMatchMakingManager : MatchMakingManagerBase<Game, Player, Statistics> {
    public override void InvitePlayerForGame(string playerid){
        
    }
}
