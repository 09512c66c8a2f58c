/*
 * Command holding a player id, a per-building malus, a score malus and a list of building indices.
 * Execute resolves the returned promise immediately and changes nothing on screen.
 */
using System;
using System.Collections.Generic;
using Promises;

namespace Assets.Scripts.Commands
{
    public class DisplayPlayerLostScorePerBuildingInRowActionCommand : ICommand
    {
        private Guid playerId;
        private float malus;
        private float scoremalus;
        private List<int> affectedBuidlings;

        /// <summary>
        /// The int arguments are widened to float on assignment; for example, 2 becomes 2.0f. The
        /// list is stored by reference, not copied.
        /// </summary>
        public DisplayPlayerLostScorePerBuildingInRowActionCommand(Guid id, int malusPerBuilding, int scoremalus, List<int> buildings)
        {
            playerId = id;
            malus = malusPerBuilding;
            this.scoremalus = scoremalus;
            affectedBuidlings = buildings;
        }

        public string MessageAsString()
        {
            return String.Empty;
        }

        public Promise<Exception> Execute()
        {
            var promise = new Deferred<Exception>();
            try
            {
                promise.Resolve();
            }
            catch(Exception ex)
            {
                promise.Reject(ex);
            }

            return promise.Promise();
        }
    }
}
