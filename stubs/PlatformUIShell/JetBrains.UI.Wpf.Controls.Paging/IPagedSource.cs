// Stand-in for the platform's source of a paged list: the number of its items (after its filter text), and the items of
// a range.
using System.Collections.Generic;
using JetBrains.DataFlow;

namespace JetBrains.UI.Wpf.Controls.Paging
{
  public interface IPagedSource
  {
    IProperty<string> FilterText { get; }

    IProperty<int> ItemCount { get; }

    /// <summary>The items from start up to, not including, end.</summary>
    IEnumerable<object> GetItemsRange(int start, int end);
  }
}
