using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.Support
{
	/// <summary>
	/// Implements a generic enumerator over an <see cref="System.Collections.IEnumerator"/> instance.
	/// </summary>
	/// <typeparam name="T">The type of the objects to enumerate.</typeparam>
	public sealed class EnumeratorWrapper<T> : IEnumerator<T>
	{
		/// <summary>
		/// The wrapped enumerator is not disposed by Dispose, which is empty.
		/// </summary>
		readonly IEnumerator enum_;
		
		/// <summary>
		/// Creates a new enumerator for the given <see cref="System.Collections.IEnumerator"/> instance.
		/// </summary>
		/// <param name="enumerator">The <see cref="System.Collections.IEnumerator"/> instance to wrap.</param>
		public EnumeratorWrapper(IEnumerator enumerator)
		{
			enum_ = enumerator;
		}

		/// <summary>
		/// Gets the current element of the enumeration.
		/// </summary>
		public T Current
		{
			// Cast happens on every read, so an element not convertible to T throws
			// InvalidCastException here rather than during MoveNext. A null element cast to a
			// value type T also throws.
			get { return (T) enum_.Current; }
		}

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		public void Dispose()
		{
		}
		
		/// <summary>
		/// Moves the enumerator to the next element of the collection.
		/// </summary>
		/// <returns><see langword="true"/> if the enumerator advanced to the next element.</returns>
		public bool MoveNext()
		{
			return enum_.MoveNext();
		}

		/// <summary>
		/// Resets the enumerator to the beginning of the collection.
		/// </summary>
		public void Reset()
		{
			enum_.Reset();
		}

		/// <summary>
		/// The non-generic view returns the element uncast, so it never throws a cast error for
		/// mismatched elements.
		/// </summary>
		object IEnumerator.Current
		{
			get { return enum_.Current; }
		}
	}
}
