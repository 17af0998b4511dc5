/*
 * Shows one page of local history items as a WPF list and raises SelectedItemChanged when the user
 * picks one. The paging control passes a range of items to Update. UpdateItems then rebuilds the
 * observable Items collection, skips items the source's filter text excludes, wraps each remaining
 * item in a LocalHistoryItemView and restores the previous selection by item id. A recurring task
 * started in the constructor refreshes the timestamp text of every shown item every 30 seconds for
 * as long as the lifetime lasts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.UI.Wpf.Controls.Paging;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  public partial class LocalHistoryPagedListView : PagedControl
  {
    private readonly ILocalHistoryManager myHistoryManager;
    private readonly ILocalHistoryDisplay myDisplay;
    private readonly ObservableCollection<LocalHistoryItemView> myItems;
    private readonly IProperty<int> myDesiredPageSizeProperty;
    private readonly IPagedSource myPagedSource;

    /// <summary>
    /// Starts with an empty handler so it can be invoked without a null check.
    /// </summary>
    public event Action<LocalHistoryItemView> SelectedItemChanged = a => { };

    public LocalHistoryPagedListView(Lifetime lifetime, ILocalHistoryManager localHistoryManager,
      ILocalHistoryDisplay display, IShellLocks locks, IPagedSource pagedSource)
    {
      myHistoryManager = localHistoryManager;
      myDisplay = display;
      myPagedSource = pagedSource;
      myItems = new ObservableCollection<LocalHistoryItemView>();

      // Page size the paging control asks for, 10 items unless changed.
      myDesiredPageSizeProperty = new Property<int>(lifetime, "LocalHistoryPagedListView.DesiredPageSizeProperty", 10);

      InitializeComponent();

      HistoryList.Background = display.WindowBackgroundBrush;
      Border = display.BorderBrush;

      locks.QueueRecurring(lifetime, "UpdateItems", TimeSpan.FromSeconds(30), () =>
      {
        foreach (var item in myItems)
          item.UpdateTimestampText();
      });
    }

    public Brush Border { get; private set; }

    public ObservableCollection<LocalHistoryItemView> Items
    {
      get { return myItems; }
    }

    /// <summary>
    /// Selection is remembered by ItemId rather than by view object, because Clear discards the old
    /// views; if the selected item is not in the new range, nothing is re-selected.
    /// </summary>
    private void UpdateItems(IEnumerable<object> range)
    {
      string selectedItemId = null;
      var selectedItem = HistoryList.SelectedItem as LocalHistoryItemView;
      if (selectedItem != null) selectedItemId = selectedItem.Item.ItemId;

      var filterText = myPagedSource.FilterText.Value;

      myItems.Clear();

      LocalHistoryItemView targetItem = null;
      foreach (var item in range.Cast<ILocalHistoryItem>())
      {
        // An item is kept when the filter text is empty or its lower-cased display name contains
        // the filter text as given, the same test LocalHistoryPagedSource applies when counting.
        if (!string.IsNullOrEmpty(filterText) &&
            !item.DisplayName.Text.ToLowerInvariant().Contains(filterText)) continue;

        var presentation = new LocalHistoryItemView(item, myHistoryManager, myDisplay, filterText)
        {
          HorizontalAlignment = HorizontalAlignment.Stretch,
          VerticalAlignment = VerticalAlignment.Center
        };
        if (selectedItemId != null && item.ItemId == selectedItemId)
          targetItem = presentation;

        myItems.Add(presentation);
      }

      if (targetItem != null)
        HistoryList.SelectedItem = targetItem;
    }

    private void HistoryItemsList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Clearing the selection reports null; when several views are added at once, only the first
      // added view is reported.
      if (HistoryList.SelectedItems.Count == 0)
        SelectedItemChanged(null);

      var list = e.AddedItems.OfType<LocalHistoryItemView>().ToList();
      if (list.Count == 0) return;

      var selectedItem = list[0];

      SelectedItemChanged(selectedItem);
    }

    public override IProperty<int> DesiredPageSize
    {
      get { return myDesiredPageSizeProperty; }
    }

    public override void Update(IEnumerable<object> range)
    {
      UpdateItems(range);
    }
  }
}
