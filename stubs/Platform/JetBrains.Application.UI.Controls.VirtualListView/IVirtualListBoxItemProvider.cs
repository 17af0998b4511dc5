// Stand-in for the platform's provider of a virtual list's items: how many there are, the items of a range (given to
// the callback, at once or later), and an item's key by index and back.
using System;

namespace JetBrains.Application.UI.Controls.VirtualListView
{
  public interface IVirtualListBoxItemProvider<TItem, TKey>
  {
    int MaximumItemsToDisplay { get; }

    int ItemsCount { get; }

    void GetItemsRangeAsync(int start, int end, Action<TItem[]> onItemsAvailable);

    /// <summary>-1 for a key of no item.</summary>
    int GetItemIndex(TKey item);

    TKey GetItem(int index);
  }
}
