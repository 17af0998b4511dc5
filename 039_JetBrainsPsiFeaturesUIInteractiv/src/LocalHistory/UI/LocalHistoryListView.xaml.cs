/*
 * Combines a search box with a paged list of local history items. One paged source, built from the
 * filtered history, feeds both the list view and the paging container. Search text is lowercased
 * and pushed into the source's filter text, and selection changes from the inner list are exposed
 * as this control's own event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.UI.Controls.Misc;
using JetBrains.UI.Wpf.Controls.Paging;
using JetBrains.UI.Wpf.Controls.Paging.Impl;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  public partial class LocalHistoryListView : UserControl
  {
    private readonly LocalHistoryPagedListView myPagedListView;
    private readonly SearchTextBox mySearchTextBox;
    private readonly IPagedSource myPagedSource;

    public LocalHistoryListView(Lifetime lifetime, ILocalHistoryManager localHistoryManager, ILocalHistoryDisplay display, IFilteredHistory filteredHistory, IShellLocks locks)
    {
      InitializeComponent();

      myPagedSource = new LocalHistoryPagedSource(lifetime, localHistoryManager, filteredHistory, locks);

      myPagedListView = new LocalHistoryPagedListView(lifetime, localHistoryManager, display, locks, myPagedSource);

      var paging = new PagedContainer(lifetime, myPagedListView, myPagedSource, locks, display.TextBrush, display.WindowBackgroundBrush);
      Grid.SetColumn(paging, 0);
      Grid.SetRow(paging, 1);
      Layout.Children.Add(paging);

      // The search box goes in row 0, above the paging container in row 1, and with AutoHide off
      // it stays visible.
      mySearchTextBox = new SearchTextBox {ListenKeyboardOn = myPagedListView};
      Grid.SetRow(mySearchTextBox, 0);
      Grid.SetColumn(mySearchTextBox, 0);
      mySearchTextBox.Search += (s, e) => QueueQuickSearch();
      mySearchTextBox.AutoHide = false;
      Layout.Children.Add(mySearchTextBox);
      mySearchTextBox.Foreground = display.TextBrush;
      mySearchTextBox.Background = display.WindowBackgroundBrush;
    }

    private void QueueQuickSearch()
    {
      // Setting the source's FilterText is the only step here; any refiltering follows from that
      // property changing.
      myPagedSource.FilterText.Value = mySearchTextBox.Text.ToLowerInvariant();
    }

    /// <summary>
    /// Passes subscriptions straight to the inner paged list view, so handlers receive that view's
    /// selection changes and this control keeps no handler list of its own.
    /// </summary>
    public event Action<LocalHistoryItemView> SelectedItemChanged
    {
      add { myPagedListView.SelectedItemChanged += value; }
      remove { myPagedListView.SelectedItemChanged -= value; }
    }
  }
}
