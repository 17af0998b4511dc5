using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Utils;

namespace zxGs;

/// <summary>
/// An empty, read-only <see cref="IListEnumerable{T}"/>.
/// </summary>
/// <typeparam name="T">the type of the objects in the list.</typeparam>
internal sealed class qxAJ<T> : IListEnumerable<T>
{
  /// <summary>
  /// Shared singleton; the private constructor keeps every empty list for a given T the same
  /// instance.
  /// </summary>
  [Fxfb]
  public static readonly IListEnumerable<T> OxA1 = new qxAJ<T>();

  private qxAJ()
  {
  }

  public int Count => 0;

  /// <summary>
  /// Every index is out of range because Count is always 0.
  /// </summary>
  public T this[int i] => throw new ArgumentOutOfRangeException("i", i, "This IListEnumerable is empty.");

  public bool a()
  {
    return true;
  }

  public IEnumerator<T> GetEnumerator()
  {
    return f30r<T>.t30o;
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return GetEnumerator();
  }
}
