using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.Utils
{
  /// <summary>
  /// Wraps a non-generic enumerator and casts its items to <typeparamref name="T"/>.
  /// </summary>
  internal sealed class CastingEnumerator<T> : IEnumerator<T>
  {
    /// <summary>
    /// Items are cast only in the typed Current, so a wrong item type throws InvalidCastException
    /// when it is read.
    /// </summary>
    private readonly IEnumerator inner;

    public CastingEnumerator(IEnumerator inner) {
      this.inner = inner;
    }

    public T Current {
      get { return (T) inner.Current; }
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
      get { return inner.Current; }
    }
  }
}
