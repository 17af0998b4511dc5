using System.Collections.Generic;
using IEnumerator = System.Collections.IEnumerator;

namespace zaldaNia.Support
{
	/// <summary>
	/// Wraps a non-generic IEnumerator into a generic IEnumerator
	/// </summary>
	public sealed class EnumeratorAdapter<T> : IEnumerator<T> {
		private readonly IEnumerator adaptee;

		/// <summary>
		/// Creates a new adapter for the given IEnumerator
		/// </summary>
		/// <param name="enumerator">IEnumerator instance to wrap</param>
		public EnumeratorAdapter(IEnumerator enumerator) {
			adaptee = enumerator;
		}

		/// <summary>
		/// Wrapped IEnumerator's current value, cast to T
		/// </summary>
		public T Current {
			// The cast unboxes or casts each item; an item of another type throws
			// InvalidCastException, and a null item throws NullReferenceException when T is a
			// value type.
			get { return (T) adaptee.Current; }
		}

		/// <summary>
		/// The wrapped enumerator is not disposed here, even if it implements IDisposable.
		/// </summary>
		public void Dispose() {
			// no-op
		}

		public bool MoveNext() {
			return adaptee.MoveNext();
		}

		public void Reset() {
			adaptee.Reset();
		}
		object IEnumerator.Current { get { return adaptee.Current; } }
	}
}
