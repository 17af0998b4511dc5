using System;
using System.Collections.Generic;
using System.Collections;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  ///   An <see cref="IListEnumerable{T}" /> that will not allow its members to be updated.
  /// </summary>
  public sealed class WrappedListEnumerable<T> : IListEnumerable<T> {
    /// <summary>
    ///   Creates a new instance backed by an empty <see cref="T:System.Collections.Generic.List`1" />
    ///   .
    /// </summary>
    public WrappedListEnumerable()
      : this((System.Collections.Generic.IEnumerable<T>) new System.Collections.Generic.List<T>()) {
    }

    /// <summary>
    ///   Creates a new instance with the given backing collection.
    /// </summary>
    /// <param name="backingEnumerable">The backing collection to use.</param>
    public WrappedListEnumerable([zaldaNia.Support.Annotations.NotNull] System.Collections.Generic.IEnumerable<T> backingEnumerable) {
      // The backing sequence is kept by reference and not copied, so later changes to it show
      // through this wrapper. The wrapper itself has no members that add, remove or replace
      // elements.
      if (backingEnumerable == null) { throw new System.ArgumentNullException("backingEnumerable"); }
      backing = backingEnumerable;
    }

    /// <summary>
    /// Backing enumerable instance.
    /// </summary>
    public System.Collections.Generic.IEnumerable<T> BackingEnumerable { get { return backing; } }
    /// <summary>
    /// Enumerator implementation that is forwarded to the <see cref="BackingEnumerable"/>
    /// </summary>
    public System.Collections.Generic.IEnumerator<T> GetEnumerator() { return backing.GetEnumerator(); }
    private readonly System.Collections.Generic.IEnumerable<T> backing;
    /// <summary>
    /// The non-generic enumerator goes through the same backing enumerator.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

    /// <summary>
    ///   Returns the number of elements of the backing collection.
    /// </summary>
    public int Count {
      get {
        if (this.backing is System.Collections.Generic.ICollection<T>) {
          return ((System.Collections.Generic.ICollection<T>) backing).Count;
        } else if (backing is System.Array) {
          // GetLength(0) is the length of the first dimension only. For a one-dimensional array
          // this equals the element count.
          return ((System.Array) backing).GetLength(0);
        } else {
          int c = 0;
          using System.Collections.Generic.IEnumerator<T> e = this.backing.GetEnumerator();
          while (e.MoveNext()) { ++c; }
          return c;
        }
      }
    }

    /// <summary>
    ///   Returns the element of the backing collection at the given index.
    /// </summary>
    public T this[int i] {
      get {
        if (backing is System.Collections.Generic.IList<T>) {
          return ((System.Collections.Generic.IList<T>) this.backing)[i];
        } else if (backing is System.Array) {
          return (T) ((System.Array) backing).GetValue(i);
        } else {
          int j = 0;
          using System.Collections.Generic.IEnumerator<T> e = backing.GetEnumerator();
          while (e.MoveNext()) {
            // Position i is matched only after MoveNext succeeds. For i = 2 over the sequence a,
            // b, c, the third element c is returned.
            if (j == i) { return e.Current;}
            ++j; }
          // This is reached only when the sequence runs out before position i. A negative i also
          // gets here, because j starts at 0 and only counts up.
          throw new System.ArgumentOutOfRangeException();
        }
      }
    }
  }
}
