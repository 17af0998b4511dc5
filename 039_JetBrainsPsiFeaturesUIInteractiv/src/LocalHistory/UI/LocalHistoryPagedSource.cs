/*
 * Feeds the paging control with a text filter, an item count that follows history changes, and
 * slices of the filtered history by index. Items come from IFilteredHistory and are further
 * narrowed by the filter text. The count is recomputed under a read lock whenever the history, the
 * filtered history or the filter text changes, so the count matches what GetItemsRange slices.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Util;
using JetBrains.UI.Wpf.Controls.Paging;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  /// <summary>
  /// Pages over the collection of <see cref="IFilteredHistory"/>'s history items.
  /// </summary>
  public class LocalHistoryPagedSource: IPagedSource
  {
    private readonly IProperty<int> myItemCountProperty;
    private readonly IFilteredHistory myFilteredHistory;
    private readonly IProperty<string> myFilterText;

    public LocalHistoryPagedSource(Lifetime lifetime, ILocalHistoryManager historyManager, IFilteredHistory filteredHistory, IShellLocks locks)
    {
      myFilterText = new Property<string>(lifetime, "LocalHistoryPagedSource.FilterProperty", string.Empty);
      myFilteredHistory = filteredHistory;
      // The initial count is taken here, so myFilteredHistory must already be assigned.
      myItemCountProperty = new Property<int>(lifetime, "LocalHistoryPagedSource.ItemCountProperty", GetItemsCount());
      historyManager.HistoryChanged.Advise(lifetime, () => locks.ExecuteOrQueueReadLock(lifetime, "UpdateItemCount", () => myItemCountProperty.Value = GetItemsCount()));
      // This handler, like the other two, counts the filtered history with the text filter applied.
      myFilteredHistory.FilteredHistoryChanged.Advise(lifetime, history => locks.ExecuteOrQueueReadLock(lifetime, "UpdateItemCount", () => myItemCountProperty.Value =GetItemsCount()));
      myFilterText.Change.Advise(lifetime, () => locks.ExecuteOrQueueReadLock(lifetime, "UpdateItemCount", () => myItemCountProperty.Value = GetItemsCount()));
    }

    IProperty<string> IPagedSource.FilterText
    {
      get { return myFilterText; }
    }
  
    private IEnumerable<ILocalHistoryItem> GetFilteredHistory()
    {
      var filterText = myFilterText.Value;
      // The result is a lazy query, but the filter text is read once, when the query is built.
      return myFilteredHistory.FilteredHistory.Where(a => (string.IsNullOrEmpty(filterText) || a.DisplayName.Text.ToLowerInvariant().Contains(filterText)));
    }

    private int GetItemsCount()
    {
      // The filtered and text-matched history is counted.
      return GetFilteredHistory().Count();
    }

    public IProperty<int> ItemCount
    {
      get { return myItemCountProperty; }
    }

    /// <summary>
    /// Returns items from start up to but not including end: start 2 and end 5 give the three items
    /// at indices 2, 3 and 4. An equal start and end returns an empty array without enumerating the
    /// history, and an end past the count fails the assertion.
    /// </summary>
    public IEnumerable<object> GetItemsRange(int start, int end)
    {
      Assertion.Assert(start <= end, "start <= end");
      if (start == end)
        return new ILocalHistoryItem[0];
      
      // Materialised so items can be indexed; the whole filtered history is enumerated on every
      // call.
      var history = GetFilteredHistory().ToList().AsReadOnly();

      Assertion.Assert(end <= history.Count, "end <= history.Count");
      var count = end - start;
      var result = new ILocalHistoryItem[count];

      for (int i = 0; i < count; i++)
        result[i] = history[i + start];

      return result;
    }
  }
}
