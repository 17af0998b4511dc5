/*
 * A holder for two objects with value equality and hashing over both parts, so it can serve as a
 * composite key. CreateTriple nests a second Pair to hold three values.
 */
using System;
using System.Text;

namespace zxGs
{
    internal sealed class Pair
    {
        public Pair(object first, object second)
        {
            this.First = first;
            this.Second = second;
        }

        public static object Create(object first, object second)
        {
            return new Pair(first, second);
        }

        /// <summary>
        /// The same reference is equal at once. Otherwise the other object must be a Pair and both
        /// parts must match, where a null part matches only null and a non-null part uses its own
        /// Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != this)
            {
                Pair other;
                bool firstEquals;
                if (!(obj is Pair))
                {
                    return false;
                }
                other = (Pair)obj;
                if (this.First == null)
                {
                    firstEquals = other.First == null;
                }
                else
                {
                    firstEquals = this.First.Equals(other.First);
                }
                if (!firstEquals)
                {
                    return false;
                }
                if (this.Second == null)
                {
                    return other.Second == null;
                }
                return this.Second.Equals(other.Second);
            }
            return true;
        }

        /// <summary>
        /// Shifting Second's hash right by one makes (a, b) and (b, a) hash differently in most
        /// cases. Example: a first hash of 6 and a second hash of 4 give 6 ^ 2 = 4. Both parts null
        /// give the fixed value 666.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.First == null)
            {
                if (this.Second == null)
                {
                    return 666;
                }
                return this.Second.GetHashCode() >> 1;
            }
            else
            {
                if (this.Second == null)
                {
                    return this.First.GetHashCode();
                }
                return this.First.GetHashCode() ^ this.Second.GetHashCode() >> 1;
            }
        }

        /// <summary>
        /// Prints as [first:second]; a null part appends nothing, so a pair of nulls prints as [:].
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder(50);
            stringBuilder.Append('[');
            stringBuilder.Append(this.First);
            stringBuilder.Append(':');
            stringBuilder.Append(this.Second);
            stringBuilder.Append(']');
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Example: (a, b, c) becomes Pair(a, Pair(b, c)), so equality and hashing of triples reuse
        /// the pair logic.
        /// </summary>
        public static object CreateTriple(object first, object second, object third)
        {
            return new Pair(first, new Pair(second, third));
        }

        /// <summary>
        /// Both fields are public and writable, and changing either one after the pair is stored as
        /// a hash key changes its hash code.
        /// </summary>
        public object First;

        public object Second;
    }
}
