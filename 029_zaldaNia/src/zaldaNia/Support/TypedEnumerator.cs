/*
 * Adapts a non-generic enumerator to IEnumerator<T>, casting each element to T when Current is
 * read and passing all other calls through.
 */
namespace zaldaNia.Support {
	public sealed class TypedEnumerator<T>:System.Collections.Generic.IEnumerator<T> {
		private readonly System.Collections.IEnumerator inner;

		public TypedEnumerator(System.Collections.IEnumerator enumerator) {
			inner=enumerator;
		}

		/// <summary>
		/// The cast runs on every read, so an element that is not a T throws there rather than in
		/// MoveNext.
		/// </summary>
		public T Current => (T)inner.Current;

		public void Dispose() {
		}

		public bool MoveNext() => inner.MoveNext();

		public void Reset() => inner.Reset();

		object System.Collections.IEnumerator.Current => inner.Current;
	}
}
