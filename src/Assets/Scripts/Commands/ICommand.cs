using System;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// One step the message manager queues: a display, an interaction or a request. Execute starts
    /// it and returns a promise that settles when the step is over (resolved, or rejected with the
    /// exception that stopped it); the queue runs its next command only then.
    /// </summary>
    public interface ICommand
    {
        Promise<Exception> Execute();
    }
}
