/*
 * Activating this DLC initializes the shared DLC manager singleton for this game's types.
 */
using ddNet.Logic.ABV.Model;
using Assets.Scripts.ABVSpecific;

public class ABVDLC : DLCBase {

    protected override void ActivateAction()
    {
        zfMonoBehaviourSingleton<DLCManagerBase<Game, Player, Statistics>>._.Init();
    }
}
