using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// One of two actions: when both are possible the player is asked (InteractionOptional with
    /// LocaCode; yes runs Yes, no runs No), when one is, it runs, when neither is, nothing
    /// happens. The stall field (yes: upgrade stalls to Stallung, no: build a stall) and the
    /// expansion field (yes: expand the farm, no: place fences) are such choices.
    /// </summary>
    public class ChoiceAction : ActionBase
    {
        public string LocaCode { get; set; }

        public ActionBase Yes { get; set; }

        public ActionBase No { get; set; }

        public ChoiceAction()
        {
            ActionType = ActionType.Choice;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            var yes = Yes.Possible(game, player);
            var no = No.Possible(game, player);
            if (yes && no)
            {
                return Open(game, player, ReplyType.Optional, mm);
            }
            if (!yes && !no)
            {
                return true;
            }
            return StartChild(yes ? Yes : No, game, player, mm) == AnswerResult.Finished;
        }

        internal override void Ask(Game game, Player player, IABVMessageManager mm)
        {
            mm.InteractionOptional(LocaCode, player.Id);
        }

        internal override AnswerResult Optional(Game game, Player player, bool answer, IABVMessageManager mm)
        {
            var chosen = answer ? Yes : No;
            if (!chosen.Possible(game, player))
            {
                return AnswerResult.Refused;
            }
            return StartChild(chosen, game, player, mm);
        }
    }
}
