using System.Collections;
using System.Collections.Generic;

namespace zxGs {
  /// <summary>
  /// Provides a simple enumerable that combines the elements of
  /// the base enumerable and the specified enumerable.
  /// </summary>
  /// <typeparam name="SuperType">The super type of the combined collections.</typeparam>
  /// <typeparam name="Part1Type">The concrete type of the base collection.</typeparam>
  /// <typeparam name="Part2Type">The concrete type of the specified collection.</typeparam>
  /// <seealso cref="T:zaldaNia.Utils.IListEnumerable`1" />
  internal sealed class TVin<SuperType, Part1Type, Part2Type> : IEnumerable<SuperType>, IEnumerable
    where Part1Type : SuperType
    where Part2Type : SuperType {
    private readonly IEnumerable<Part1Type> first;
    private readonly IEnumerable<Part2Type> second;

    /// <summary>
    /// Creates a new instance of <see cref="T:zaldaNia.Utils.EnumerableCombiner`3" />.
    /// </summary>
    public TVin(IEnumerable<Part1Type> first, IEnumerable<Part2Type> second) {
      // Only references are kept. Nothing is copied, so later changes to either source show up in
      // the next enumeration.
      this.first = first;
      this.second = second;
    }

    public IEnumerator<SuperType> GetEnumerator() {
      // Each call starts new enumerators on both sources, so the combined sequence can be walked
      // more than once.
      return new i3L9<SuperType, Part1Type, Part2Type>(first.GetEnumerator(), second.GetEnumerator());
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return new i3L9<SuperType, Part1Type, Part2Type>(first.GetEnumerator(), second.GetEnumerator());
    }
  }
}
