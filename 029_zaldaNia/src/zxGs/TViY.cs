/*
 * Combines two indexed sequences, whose element types derive from T, into one view. Enumeration is
 * handed to i3L9 over both parts' enumerators, and the indexer maps a combined index onto one
 * part.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Utils;

namespace zxGs {
  /// <summary>Combines two <see cref="T:zaldaNia.Utils.IListEnumerable`1" />.</summary>
  internal sealed class TViY<T, P1, P2> : IListEnumerable<T>, IEnumerable<T>, IEnumerable where P1 : T where P2 : T {
    private readonly IListEnumerable<P1> first;
    private readonly IListEnumerable<P2> second;

    /// <summary>Creates a new instance of a <see cref="T:zaldaNia.Utils.ListEnumerableCombiner`3" />.</summary>
    public TViY(IListEnumerable<P1> first, IListEnumerable<P2> second) {
      this.first = first;
      this.second = second;
    }

    public IEnumerator<T> GetEnumerator() {
      return new i3L9<T, P1, P2>(first.GetEnumerator(), second.GetEnumerator());
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return new i3L9<T, P1, P2>(first.GetEnumerator(), second.GetEnumerator());
    }

    public int Count {
      get {
        return first.Count + second.Count;
      }
    }

    public T this[int index] {
      get {
        // With first.Count 3, index 4 reads second[1]. No range check happens here, so the index
        // goes straight to the chosen part.
        return index < first.Count ? first[index] : second[index - first.Count];
      }
    }
  }
}
