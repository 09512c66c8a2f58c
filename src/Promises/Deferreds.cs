/*
 * Defines Deferred as the non-generic form of Deferred<object>, and Callback, which stores a
 * delegate together with its condition (always, success or failure) and a flag marking whether it
 * returns a value.
 */
using System;

namespace Promises
{
    public class Deferred : Deferred<object>
    {
    }

    internal class Callback
    {
        public enum Condition
        {
            Always = 0,
            Success = 1,
            Fail = 2
        }

        public Callback(Delegate del, Condition cond, bool returnValue)
        {
            Del = del;
            Cond = cond;
            IsReturnValue = returnValue;
        }

        public bool IsReturnValue { get; private set; }

        public Delegate Del { get; private set; }

        public Condition Cond { get; private set; }
    }
}
