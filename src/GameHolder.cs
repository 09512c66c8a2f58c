/*
 * Binds the generic game holder to the ABV game, player and statistics types.
 */
using ddNet.Logic.ABV.Model;

public class GameHolder : GameHolderBase<Game, Player, Statistics>
{
}
