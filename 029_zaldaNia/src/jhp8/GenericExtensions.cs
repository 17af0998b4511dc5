/*
 * Extension methods fetch the first or last element of an IListEnumerable through its indexer.
 */
using zaldaNia.Utils;

namespace jhp8;

public static class GenericExtensions
{
  public static TElement GetLast<TElement>([Lh03] this IListEnumerable<TElement> list)
  {
    // The last index is Count minus one, so a Count of 3 reads index 2.
    return list[list.Count - 1];
  }

  public static TElement GetFirst<TElement>([Lh03] this IListEnumerable<TElement> list)
  {
    return list[0];
  }
}
