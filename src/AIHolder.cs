/*
 * Binds the generic AI holder to the ABV AI interface and game.
 */
using Assets.Scripts.AIBehaveRuntime;
using ddNet.Logic.ABV.AI;
using ddNet.Logic.ABV.Model;

using IabvAI = ddNet.Logic.ABV.AI.IabvAI;

public class AIHolder : AIHolderBase<IAIObject<IabvAI, Game>, IabvAI, Game>
{
}
