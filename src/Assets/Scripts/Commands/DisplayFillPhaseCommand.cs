/*
 * Command that plays the round animation with the round number shown as text and finishes when the
 * animation's promise completes.
 */
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayFillPhaseCommand : ICommand
    {
        #region fields

        private int RoundIndex;

        #endregion fields

        #region constructors

        public DisplayFillPhaseCommand(int roundIndex)
        {
            this.RoundIndex = roundIndex;
        }

        #endregion constructors

        #region methods

        public string MessageAsString()
        {
            return string.Empty;
        }

        #endregion methods

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                // The round index becomes the label text, so 3 gives "3". Because def resolves
                // from the Done callback, Execute returns a pending promise that completes after
                // the animation.
                GameOverlaysManager.Instance.DoRoundAnimation(RoundIndex.ToString()).Done(() =>
                {
                    def.Resolve();
                });
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }
    }
}
