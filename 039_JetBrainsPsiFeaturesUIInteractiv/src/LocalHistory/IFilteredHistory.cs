using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>The history as shown: through the filters of item types and, when one is chosen, the context's.</summary>
  public interface IFilteredHistory
  {
    ICollection<ILocalHistoryFilterByItemType> Filters { get; }
    IEnumerable<ILocalHistoryItem> FilteredHistory { get; }
    ISignal<IList<ILocalHistoryItem>> FilteredHistoryChanged { get; }
    IProperty<FilterContext> FilterContextProperty { get; }

    /// <summary>Shows the history again after a filter changed.</summary>
    void FiltersChanged();
  }

  public interface ILocalHistoryFilter
  {
    string Name { get; }

    IEnumerable<ILocalHistoryItem> Filter(IEnumerable<ILocalHistoryItem> items);
  }

  /// <summary>Shows or hides the items of one type, as its setting says.</summary>
  public interface ILocalHistoryFilterByItemType : ILocalHistoryFilter
  {
    IconId Icon { get; }

    /// <summary>Whether the items are shown.</summary>
    bool State { get; }

    bool Accepts(ILocalHistoryItem item);
  }
}

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.DataProvider
{
  /// <summary>Keeps the items that lie in a context (the current file, project, type or member).</summary>
  public interface ILocalHistoryFilterByContext : ILocalHistoryFilter
  {
    FilterContext Context { get; }
  }
}
