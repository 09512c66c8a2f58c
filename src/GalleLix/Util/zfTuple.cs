/*
 * An immutable pair with value equality: two tuples are equal when both items are equal by Equals,
 * and Unpack hands both items to a callback.
 */
using System;

namespace GalleLix.Util
{
	public sealed class zfTuple<T1, T2>
	{
		private readonly T1 item1;
		private readonly T2 item2;

        /// <summary>
        /// Leaves both items at their default values.
        /// </summary>
        public zfTuple()
        {
        }

	    public zfTuple(T1 item1, T2 item2)
		{
            this.item1 = item1;
			this.item2 = item2;
		}

        public T1 Item1
        {
            get { return item1; }
        }

		public T2 Item2
		{
            get { return item2; }
		}

        public override string ToString()
        {
            return String.Format("zfTuple({0}, {1})", Item1, Item2);
        }

		/// <summary>
		/// Combines both item hashes as 8993 + 23 * h1 + h2, since (17 * 23 + h1) * 23 + h2 expands
		/// that way; overflow wraps in an unchecked context.
		/// </summary>
		public override int GetHashCode()
        {
			int hash = 17;
            hash = hash * 23 + item1.GetHashCode();
            hash = hash * 23 + item2.GetHashCode();
			return hash;
		}

        public override bool Equals(object o)
        {
            if (o == null || o.GetType() != typeof(zfTuple<T1, T2>)) return false;
            zfTuple<T1, T2> c = (zfTuple<T1, T2>)o;
            return this == c;
        }

		public static bool operator == (zfTuple<T1, T2> a, zfTuple<T1, T2> b)
		{
			return a.item1.Equals(b.item1) && a.item2.Equals(b.item2);
		}

		public static bool operator != (zfTuple<T1, T2> a, zfTuple<T1, T2> b)
		{
            return !(a == b);
		}

	    public void Unpack(Action<T1, T2> unpackerDelegate)
	    {
            unpackerDelegate.Invoke(this.Item1, this.Item2);
	    }
	}
}
