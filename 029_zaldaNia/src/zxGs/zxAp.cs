using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Utils;

namespace zxGs;

/// <summary>
/// A read-only list view backed by an <see cref="IEnumerable{T}"/>.
/// </summary>
/// <typeparam name="T">the type of the objects in the list.</typeparam>
public sealed class zxAp<T> : IListEnumerable<T>
{
  [Fxfb]
  public static readonly IListEnumerable<T> OxAm = qxAJ<T>.OxA1;

  private readonly IEnumerable<T> backing;

  /// <summary>
  /// The <see cref="IEnumerable"/> backing this instance.
  /// </summary>
  [Fxfb]
  public IEnumerable<T> exAD => backing;

  /// <summary>
  /// Creates a new empty instance.
  /// </summary>
  public zxAp() : this(new List<T>()) { }

  /// <summary>
  /// Creates a new instance backed by the given <code>backingEnumerable</code>.
  /// </summary>
  /// <div class="notice">
  /// This instance <em>may</em> enumerate over the <code>backingEnumerable</code>'s contents,
  /// so any modifications to the <code>backingEnumerable</code> may affect this instance.
  /// Modifications to the list during enumeration are not supported though,
  /// so synchronization is needed if the <code>backingEnumerable</code> instance can
  /// be modified by different threads.
  /// </div>
  public zxAp([Fxfb] IEnumerable<T> backingEnumerable)
  {
    if (backingEnumerable == null)
    {
      throw new ArgumentNullException("backingEnumerable");
    }
    backing = backingEnumerable;
  }

  public IEnumerator<T> GetEnumerator()
  {
    return backing.GetEnumerator();
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return GetEnumerator();
  }

  public int Count
  {
    get
    {
      // The fast paths avoid enumerating; otherwise every call walks the whole sequence, which
      // costs O(n).
      if (backing is ICollection<T>)
      {
        return ((ICollection<T>)backing).Count;
      }
      if (backing is Array)
      {
        return ((Array)backing).GetLength(0);
      }
      int num = 0;
      using IEnumerator<T> enumerator = backing.GetEnumerator();
      while (enumerator.MoveNext())
      {
        num++;
      }
      return num;
    }
  }

  public T this[int i]
  {
    get
    {
      // Without list or array access, indexing enumerates from the start, so a loop over indices
      // costs O(n²). A negative or too-large index throws.
      if (backing is IList<T>)
      {
        return ((IList<T>)backing)[i];
      }
      if (backing is Array)
      {
        return (T)((Array)backing).GetValue(i);
      }
      int num = 0;
      using IEnumerator<T> enumerator = backing.GetEnumerator();
      while (enumerator.MoveNext())
      {
        if (num == i)
        {
          return enumerator.Current;
        }
        num++;
      }
      throw new ArgumentOutOfRangeException("i", i, "Index out of range.");
    }
  }
}
