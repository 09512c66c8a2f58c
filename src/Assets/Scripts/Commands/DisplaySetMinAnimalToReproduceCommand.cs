/*
 * Command that keeps a player id and an integer as settable properties, and whose Execute resolves
 * its promise at once without reading them or changing any game state.
 */
using System;
using Promises;

namespace Assets.Scripts.Commands {
   public class DisplaySetMinAnimalToReproduceCommand : ICommand {
        public DisplaySetMinAnimalToReproduceCommand(Guid playerId, int value) {
            PlayerId = playerId;
            Value = value;
        }

        public Guid PlayerId { get; set; }
        public int Value { get; set; }

        public string MessageAsString() {
            return string.Empty;
        }

        public Promise<Exception> Execute() {
            var p = new Deferred<Exception>();
            try {
                p.Resolve();
            } catch (Exception e) {
                p.Reject(e);
            }
            return p.Promise();
        }
    }
}
