using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.Support
{
  /// <summary>
  /// Converts a <see cref="T:System.Collections.Generic.IEnumerator`1" /> of type <typeparamref name="R" />
  /// to an enumerator of type <typeparamref name="T" />.
  /// </summary>
  /// <typeparam name="R">The element type of the wrapped enumerator.</typeparam>
  /// <typeparam name="T">The element type of this enumerator.</typeparam>
  public sealed class CastingEnumerator<R, T> : IEnumerator<T> where R : T
  {
// Fields
    private readonly IEnumerator<R> inner;

// Constructors
    /// <summary>
    /// Creates a new instance with the specifying enumerator.
    /// </summary>
    /// <param name="enumerator">The enumerator to wrap.</param>
    public CastingEnumerator(IEnumerator<R> enumerator)
    {
      inner = enumerator;
    }

// Properties
    /// <summary>
    /// Gets the current element of the wrapped enumerator.
    /// </summary>
    public T Current {
      // The R : T constraint makes this an implicit conversion, so no element can fail a runtime
      // cast.
      get { return inner.Current; }
    }

    /// <summary>
    /// Delegates to <see cref="M:System.Collections.Generic.IEnumerator`1.Dispose" />.
    /// </summary>
    public void Dispose()
    {
      inner.Dispose();
    }

    /// <summary>
    /// Delegates to <see cref="M:System.Collections.Generic.IEnumerator`1.MoveNext" />.
    /// </summary>
    /// <returns>
    /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
    /// </returns>
    public bool MoveNext()
    {
      return inner.MoveNext();
    }

    /// <summary>
    /// Simply delegates to <see cref="M:System.Collections.Generic.IEnumerator`1.Reset" />.
    /// </summary>
    public void Reset()
    {
      // Resetting is only as supported as it is by the wrapped enumerator.
      inner.Reset();
    }

    object IEnumerator.Current {
      get { return inner.Current; }
    }
  }
}
