using System;
using System.Collections.Generic;

namespace zaldaNia.Support
{

	/// <summary>
	/// Wraps a non-generic IEnumerator into a generic IEnumerator of a given base type.
	///</summary>
    public sealed class GenericEnumeratorAdapter<T> : IEnumerator<T>
    {
        /// <summary>
        /// Every member forwards straight to this enumerator, so its position is this adapter's
        /// position; a null passed to the constructor surfaces only on first use, as a
        /// NullReferenceException.
        /// </summary>
        private readonly System.Collections.IEnumerator underlyingNonGenericEnumerator;

		/// <summary>
		/// Initializes a new instance of the <see cref="zaldaNia.Support.GenericEnumeratorAdapter`1"/> class.
		///</summary>
		///<param name="enumerator">The underlying non-generic base enumerator.</param>
        public GenericEnumeratorAdapter(System.Collections.IEnumerator enumerator)
        {
            // The enumerator is stored as given, so advancing or resetting it elsewhere also moves
            // this adapter.
            this.underlyingNonGenericEnumerator = enumerator;
        }

        #region IEnumerator<T> Members

		/// <summary>
		/// Gets the current item.
		///</summary>
        public T Current { get { return (T)underlyingNonGenericEnumerator.Current; } }

        #endregion

        #region IDisposable Members

		/// <summary>
		/// Does nothing; the underlying enumerator is not disposed.
		///</summary>
        public void Dispose() { }

        #endregion

        #region IEnumerator Members

		/// <summary>
		/// Moves to the next item in the underlying enumerator.
		///</summary>
        public bool MoveNext() { return underlyingNonGenericEnumerator.MoveNext(); }

		/// <summary>
		/// Resets the underlying enumerator.
		///</summary>
        public void Reset() { underlyingNonGenericEnumerator.Reset(); }
		/// <summary>
		/// Gets the current item.
		///</summary>
        object System.Collections.IEnumerator.Current { get { return underlyingNonGenericEnumerator.Current; } }
        #endregion
    }
}
