/*
 * Supplies one shared empty sequence for any element type; enumerating it yields nothing.
 */
using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.Support
{
  /// <summary>
  /// A sequence of no elements, shared.
  /// </summary>
  public sealed class EmptyEnumerable<T> : IEnumerable<T>
  {
    public static readonly EmptyEnumerable<T> Instance = new EmptyEnumerable<T>();

    private EmptyEnumerable()
    {
    }

    public IEnumerator<T> GetEnumerator()
    {
      // Each call returns a new iterator that ends on its first MoveNext.
      yield break;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
