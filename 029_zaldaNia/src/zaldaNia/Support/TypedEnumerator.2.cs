/*
 * Adapts a non-generic enumerator to IEnumerator<T> by forwarding MoveNext and Reset to it and
 * casting each element only when Current is read.
 */
using System.Collections.Generic;

namespace zaldaNia.Support
{
    public sealed class TypedEnumerator<T> : IEnumerator<T>
    {
        readonly System.Collections.IEnumerator inner;

        public TypedEnumerator(System.Collections.IEnumerator enumerator)
        {
            this.inner = enumerator;
        }

        public T Current
        {
            get
            {
                // The unboxing cast throws InvalidCastException for an element that is not a T.
                return (T)inner.Current;
            }
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            return inner.MoveNext();
        }

        public void Reset()
        {
            inner.Reset();
        }

        /// <summary>
        /// The non-generic view returns the element uncast, so it never throws on type.
        /// </summary>
        System.Object System.Collections.IEnumerator.Current
        {
            get
            {
                return inner.Current;
            }
        }
    }
}
