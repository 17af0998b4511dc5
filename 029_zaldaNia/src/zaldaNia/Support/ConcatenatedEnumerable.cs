using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.Support
{
  /// <summary>
  /// Concatenates two enumerables.
  /// </summary>
  /// <typeparam name="T">The type of the items being enumerated.</typeparam>
  /// <typeparam name="R">The type of the items within the first enumerable (must be subtype).</typeparam>
  /// <typeparam name="S">The type of the items within the second enumerable (must be subtype).</typeparam>
  public sealed class ConcatenatedEnumerable<T, R, S>
    : IEnumerable<T>
    where R : T
    where S : T
  {

    private readonly IEnumerable<R> first;
    private readonly IEnumerable<S> second;

    /// <summary>
    /// Concatenates the both enumerables.
    /// </summary>
    /// <param name="first">An enumerable of the items which shall be enumerated first.</param>
    /// <param name="second">An enumerable of the items which shall be enumerated second.</param>
    public ConcatenatedEnumerable(IEnumerable<R> first, IEnumerable<S> second) {
      this.first = first;
      this.second = second;
    }

    /// <summary>
    /// Returns a new <see cref="IEnumerator{T}">enumerator</see> over the items of both enumerables.
    /// </summary>
    /// <returns>A new enumerator.</returns>
    public IEnumerator<T> GetEnumerator() {
      // Both source enumerators are created immediately, so each call starts a fresh pass over the
      // two sequences in order.
      return new CombinedEnumerator<T, R, S>(first.GetEnumerator(), second.GetEnumerator());
    }
    
    #region Explicitly implemented interface methods

    IEnumerator IEnumerable.GetEnumerator() {
      // The non-generic path builds the same combined enumerator, so both ways of enumerating
      // yield the same items.
      return new CombinedEnumerator<T, R, S>(first.GetEnumerator(), second.GetEnumerator());
    }
            
    #endregion
  }
}
