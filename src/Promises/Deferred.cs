namespace Promises
{
    /// <summary>
    /// The write side of a promise. The first Resolve or Reject settles it; later ones are ignored.
    /// </summary>
    public class Deferred<T> : Promise<T>
    {
        public Promise<T> Promise()
        {
            return this;
        }

        public void Resolve()
        {
            Settle(State.Resolved, default(T));
        }

        public void Resolve(T result)
        {
            Settle(State.Resolved, result);
        }

        public void Reject()
        {
            Settle(State.Rejected, default(T));
        }

        public void Reject(T error)
        {
            Settle(State.Rejected, error);
        }
    }
}
