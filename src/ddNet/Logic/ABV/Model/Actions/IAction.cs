using System.Collections.Generic;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model.Preconditions;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// Something a village field (ActionField.OnUseAction), a building (Building.BuildAction) or a
    /// player's optional action does beyond handing over a pool.
    /// <para>
    /// How it runs: GameLogicController.PlaceWorker takes the field's pool and then runs the
    /// field's OnUseAction list in order, each through ActionController.CheckAndExecuteAction
    /// (game, player, mm), which calls Execute when the action's blocking preconditions hold (an
    /// action whose preconditions fail is skipped). Execute does what needs no answer and, where the player has to answer, leaves a
    /// prompt open: it sets game.PlayerRoundDescriptions[player.Id].ActionToComplete = this and
    /// .ReplyType to the answer it waits for, calls the matching Interaction* callback, and returns
    /// false; the field's later actions wait. It returns true when the action is finished (after
    /// the field's last action the worker action is done: DisplayActionDone). The open prompt is answered by the GameLogicController.CompleteAction*
    /// call of that ReplyType: it checks the answer (a refused answer changes nothing and leaves
    /// the prompt open), applies it, and when the action is finished calls
    /// GameLogicController.FinishAction, which clears the prompt, runs the field's actions still
    /// waiting and, when none is left open, reports DisplayActionDone.
    /// </para>
    /// <para>
    /// Execute called for the action that is already the player's open ActionToComplete (a
    /// reloaded game re-opens its prompt this way) must only call the Interaction* callback again,
    /// without repeating any effect. Actions are saved with the game (JSON with type names), so
    /// keep their state in public properties.
    /// </para>
    /// </summary>
    public interface IAction
    {
        ActionType ActionType { get; set; }

        List<IPrecondition> Preconditions { get; set; }

        /// <summary>
        /// Runs the action for player; false while it waits for an answer (see above).
        /// </summary>
        bool Execute(Game game, Player player, IABVMessageManager mm);
    }
}
