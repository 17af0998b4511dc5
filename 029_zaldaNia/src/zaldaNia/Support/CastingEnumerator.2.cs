/*
 * Adapts a non-generic enumerator to IEnumerator<T>, forwarding MoveNext and Reset and casting
 * each element when it is read.
 */
using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.Support {
  /// <summary>
  /// Wraps a non-generic enumerator and casts its elements to <typeparamref name="T"/>.
  /// </summary>
  public sealed class CastingEnumerator<T> : IEnumerator<T> {
    private readonly IEnumerator inner;

    public CastingEnumerator(IEnumerator enumerator) {
      inner = enumerator;
    }

    public T Current {
      get {
        // The cast runs on every read, so an element that is not a T fails here rather than in
        // MoveNext.
        return (T)inner.Current;
      }
    }

    /// <summary>
    /// Does nothing; the wrapped enumerator is not disposed.
    /// </summary>
    public void Dispose() {
    }

    public bool MoveNext() {
      return inner.MoveNext();
    }

    public void Reset() {
      inner.Reset();
    }

    object IEnumerator.Current {
      get {
        return inner.Current;
      }
    }
  }
}
