/*
 * Command whose Execute only resolves its promise, so a caller awaiting it continues immediately;
 * MessageAsString yields an empty string.
 */
using System;
using Promises;

namespace Assets.Scripts.Commands {
    public class DisplayReturnPhaseCommand : ICommand {
        public DisplayReturnPhaseCommand() {
            
        }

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
