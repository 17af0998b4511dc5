using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Canvas.Model;

namespace zaldaNia.Support {
    /// <summary>
    /// This class is a singleton empty <see cref="zaldaNia.Canvas.Model.IListEnumerable{T}"/>.
    /// </summary>
    public sealed class EmptyList<T> : IListEnumerable<T> {

        /// <summary>
        /// The shared instance of this sealed class.
        /// </summary>
        public static readonly IListEnumerable<T> Instance = new EmptyList<T>();

        /// <inheritdoc cref="IListEnumerable{T}.Count"/>
        public int Count {
            // Always zero, so any index is out of range and the indexer always throws.
            get { return 0; }
        }

        /// <inheritdoc cref="IListEnumerable{T}.this[int]"/>
        /// <exception cref="ArgumentOutOfRangeException">Always thrown, no matter what is passed as index.</exception>
        public T this[int i] {
            get { throw new ArgumentOutOfRangeException(); }
        }

        /// <inheritdoc cref="IListEnumerable{T}.IsReadOnly" />
        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <inheritdoc cref="System.Collections.Generic.IEnumerable{T}.GetEnumerator" />
        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            // The enumerator is a shared instance, so the list never allocates on enumeration.
            return EmptyEnumerator<T>.Instance;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return EmptyEnumerator<T>.Instance;
        }
    }
}
