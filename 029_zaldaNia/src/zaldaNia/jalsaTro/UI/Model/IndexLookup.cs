using System.Collections.Generic;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Finds where an item stands in its owner's list, as the folding keeps its items apart by that index.
  /// </summary>
  internal static class IndexLookup
  {
    /// <summary>
    /// The index of the label among its owner's labels, or -1 if its owner doesn't list it.
    /// </summary>
    internal static int GetIndex(ILabel label)
    {
      return IndexOf(label.Owner.Labels, label);
    }

    /// <summary>
    /// The index of the bend among its edge's bends, or -1 if its edge doesn't list it.
    /// </summary>
    internal static int GetIndex(IBend bend)
    {
      return IndexOf(bend.Owner.Bends, bend);
    }

    private static int IndexOf<T>(IEnumerable<T> items, T item) where T : class
    {
      int index = 0;
      foreach (T listed in items)
      {
        if (ReferenceEquals(listed, item))
        {
          return index;
        }
        index++;
      }
      return -1;
    }
  }
}
