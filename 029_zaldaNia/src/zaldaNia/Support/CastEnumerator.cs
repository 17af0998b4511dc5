/*
 * Adapts a non-generic enumerator to a typed IEnumerator, casting each element only when it is
 * read.
 */
namespace zaldaNia.Support {
	
	public sealed class CastEnumerator<T> : System.Collections.Generic.IEnumerator<T> {
		private readonly System.Collections.IEnumerator inner;

		public CastEnumerator(System.Collections.IEnumerator enumerator) {
			inner = enumerator;
		}
		
		public T Current {
			// Throws InvalidCastException when an element is not a T.
			get { return (T)inner.Current; }
		}

		/// <summary>
		/// The wrapped enumerator is not disposed here.
		/// </summary>
		public void Dispose() {}
		
		public bool MoveNext() {
			return inner.MoveNext();
		}

		public void Reset() {
			inner.Reset();
		}

		object System.Collections.IEnumerator.Current {
			get { return inner.Current; }
		}
	}
}
