/*
 * Extension methods that read the first or last entry of an indexable list through its indexer.
 */
using zaldaNia.Utils;

namespace zaldaNia.Graph.DemoBase.ViewerExt
{
  public static class MenuChildrenCache
  {
    public static TU LastItem<TU>(this IListEnumerable<TU> list)
    {
      // The last index is Count - 1, so an empty list asks for index -1.
      return list[list.Count - 1];
    }

    public static TU FirstItem<TU>(this IListEnumerable<TU> list)
    {
      return list[0];
    }
  }
}
