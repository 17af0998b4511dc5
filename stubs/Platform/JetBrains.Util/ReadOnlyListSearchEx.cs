// Stand-in for the platform's helpers of read-only lists: a binary search of a sorted list (the index of the value, or
// the complement of where it would go, as List.BinarySearch gives), and a sequence as a read-only list.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util
{
  public static class ReadOnlyListSearchEx
  {
    public static int BinarySearch<T>(this IReadOnlyList<T> list, T value)
    {
      var comparer = Comparer<T>.Default;
      int low = 0, high = list.Count - 1;
      while (low <= high)
      {
        var middle = low + (high - low) / 2;
        var comparison = comparer.Compare(list[middle], value);
        if (comparison == 0)
          return middle;
        if (comparison < 0)
          low = middle + 1;
        else
          high = middle - 1;
      }
      return ~low;
    }

    public static IReadOnlyList<T> AsIReadOnlyList<T>(this IEnumerable<T> items) => items as IReadOnlyList<T> ?? items.ToList();
  }
}
