/*
 * Keeps a promise's state, its value and the callbacks waiting on it. Add either queues a callback
 * while the promise is pending or runs it at once. Settle is the only way out of Pending, and
 * Deferred calls it; it runs the queued callbacks in the order they were added. Invoke runs only
 * the callbacks whose condition matches the final state. A callback that takes the value goes
 * through the virtual InvokeWithValue, which Promise<T> overrides to cast the stored value to T.
 */
using System;
using System.Collections.Generic;

namespace Promises
{
    /// <summary>
    /// The read side of a deferred: callbacks registered with Done, Fail and Always run once the
    /// deferred settles, or at once when it has settled already.
    /// </summary>
    public class Promise
    {
        internal enum State
        {
            Pending = 0,
            Resolved = 1,
            Rejected = 2
        }

        /// <summary>
        /// Only Settle changes this, and only once, from Pending to Resolved or Rejected.
        /// </summary>
        internal State state = State.Pending;
        /// <summary>
        /// Stored as object; Promise&lt;T&gt; casts it back to T, so a settled value must be a T or
        /// null.
        /// </summary>
        internal object value;
        private readonly List<Callback> callbacks = new List<Callback>();

        public bool IsPending
        {
            get { return state == State.Pending; }
        }

        public Promise Done(Action callback)
        {
            return Add(callback, Callback.Condition.Success, false);
        }

        public Promise Always(Action callback)
        {
            return Add(callback, Callback.Condition.Always, false);
        }

        /// <summary>
        /// returnValue marks an Action&lt;T&gt; that receives the value; the return of this lets
        /// calls chain.
        /// </summary>
        internal Promise Add(Delegate del, Callback.Condition condition, bool returnValue)
        {
            var callback = new Callback(del, condition, returnValue);
            if (state == State.Pending)
            {
                callbacks.Add(callback);
            }
            else
            {
                // Already settled: the callback runs now, synchronously, inside the registering
                // call.
                Invoke(callback);
            }
            return this;
        }

        /// <summary>
        /// Settles the promise once; a second Resolve or Reject is ignored.
        /// </summary>
        internal void Settle(State newState, object newValue)
        {
            if (state != State.Pending)
            {
                return;
            }
            state = newState;
            value = newValue;
            // Copying and clearing first means a callback that registers another on this promise
            // sees it settled, so Add runs it at once instead of changing the list being walked.
            var pending = callbacks.ToArray();
            callbacks.Clear();
            foreach (var callback in pending)
            {
                Invoke(callback);
            }
        }

        private void Invoke(Callback callback)
        {
            // For example, a Fail callback on a resolved promise is skipped without effect.
            var matches = callback.Cond == Callback.Condition.Always
                          || (callback.Cond == Callback.Condition.Success && state == State.Resolved)
                          || (callback.Cond == Callback.Condition.Fail && state == State.Rejected);
            if (!matches)
            {
                return;
            }
            if (callback.IsReturnValue)
            {
                InvokeWithValue(callback.Del);
            }
            else
            {
                ((Action)callback.Del)();
            }
        }

        /// <summary>
        /// The untyped base has no T, so value-taking callbacks do nothing here.
        /// </summary>
        internal virtual void InvokeWithValue(Delegate del)
        {
        }
    }

    /// <summary>
    /// A promise whose resolution and rejection both carry a value of type T.
    /// </summary>
    public class Promise<T> : Promise
    {
        public new Promise<T> Done(Action callback)
        {
            Add(callback, Callback.Condition.Success, false);
            return this;
        }

        public Promise<T> Done(Action<T> callback)
        {
            Add(callback, Callback.Condition.Success, true);
            return this;
        }

        public Promise<T> Fail(Action callback)
        {
            Add(callback, Callback.Condition.Fail, false);
            return this;
        }

        public Promise<T> Fail(Action<T> callback)
        {
            Add(callback, Callback.Condition.Fail, true);
            return this;
        }

        public new Promise<T> Always(Action callback)
        {
            Add(callback, Callback.Condition.Always, false);
            return this;
        }

        /// <summary>
        /// A rejection made with Reject() and no argument hands default(T) to Fail callbacks.
        /// </summary>
        internal override void InvokeWithValue(Delegate del)
        {
            ((Action<T>)del)((T)value);
        }
    }
}
