namespace zaldaNia.Support
{
  /// <summary>
  /// A typed IEnumerator wrapper for arbitrary, type neutral IEnumerators.
  /// </summary>
  /// <typeparam name="T">The type of the enumerated elements</typeparam>
  public sealed class TypedEnumerator<T> : System.Collections.Generic.IEnumerator<T>
  {
    private readonly System.Collections.IEnumerator inner;

    public TypedEnumerator(System.Collections.IEnumerator enumerator)
    {
      inner = enumerator;
    }

    /// <summary>
    /// The cast runs on every read, so an element not of type T throws InvalidCastException here
    /// rather than when the sequence is built.
    /// </summary>
    public T Current
    {
      get { return (T)inner.Current; }
    }

    /// <summary>
    /// Nothing is released because the wrapped enumerator is non-generic and has no Dispose of its
    /// own here.
    /// </summary>
    public void Dispose() { }

    public bool MoveNext()
    {
      return inner.MoveNext();
    }

    public void Reset()
    {
      inner.Reset();
    }

    /// <summary>
    /// Returns the element uncast, so non-generic callers never hit the cast failure.
    /// </summary>
    object System.Collections.IEnumerator.Current
    {
      get { return inner.Current; }
    }
  }
}
