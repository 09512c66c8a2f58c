using System.Collections.Generic;
using System.Text;

namespace ddNet.BaseLogic.Helpers
{
    /// <summary>
    /// Keeps the last entries up to its capacity; the oldest goes when a new one comes. Its text
    /// is the kept entries, oldest first.
    /// </summary>
    public class LogRingBuffer<T>
    {
        private readonly Queue<T> entries = new Queue<T>();
        private readonly int capacity;

        public LogRingBuffer(int capacity)
        {
            this.capacity = capacity;
        }

        public void Enqueue(T entry)
        {
            lock (entries)
            {
                entries.Enqueue(entry);
                while (entries.Count > capacity)
                {
                    entries.Dequeue();
                }
            }
        }

        public void Clear()
        {
            lock (entries)
            {
                entries.Clear();
            }
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            lock (entries)
            {
                foreach (var entry in entries)
                {
                    text.Append(entry);
                }
            }
            return text.ToString();
        }
    }
}
