/*
 * Builds the detail view for a combined history item. The master item's own view comes first, then
 * one view per group of child items that share a runtime type, each preceded by a separator. Every
 * view is built by the presenter of its originating provider. The nested paging classes serve
 * child elements in ranges, with a desired page size of five.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory;
using JetBrains.UI.Wpf.Controls.Paging;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  public partial class CombinedHistoryItemView
  {
    public CombinedHistoryItemView(CombinedLocalHistoryItem combinedHistoryItem, ILocalHistoryDisplay display, ILocalHistoryManager historyManager)
    {
      InitializeComponent();

      Background = display.ControlBrush;

      var primaryView = combinedHistoryItem.MasterItem.OriginatingProvider.Presenter.BuildView(combinedHistoryItem.MasterItem, display);
      primaryView.HorizontalAlignment = HorizontalAlignment.Stretch;
      primaryView.VerticalAlignment = VerticalAlignment.Top;
      primaryView.Padding = new Thickness(2, 2, 2, 2);
      ChildrenPanel.Children.Add(primaryView);

      // Groups children by exact CLR type, so a subclass forms a separate group from its base
      // type.
      var byType = new Dictionary<Type, IList<ILocalHistoryItem>>();

      foreach (var childItem in combinedHistoryItem.ChildItems)
      {
        var clrType = childItem.GetType();

        IList<ILocalHistoryItem> items;
        if (!byType.TryGetValue(clrType, out items))
        {
          items = new List<ILocalHistoryItem>();
          byType.Add(clrType, items);
        }

        items.Add(childItem);
      }
      
      var histories = new FrameworkElement[byType.Count];

      var initialCount = 0;
      foreach(var allHistoriesOfSameType in byType.Values)
      {
        // The whole group is rendered by the presenter of the first item's provider.
        var provider = allHistoriesOfSameType.First().OriginatingProvider;
        histories[initialCount] = provider.Presenter.BuildViewForMultipleItems(allHistoriesOfSameType, display, historyManager);
        initialCount++;
      }

      // A separator goes before each group view, so the master view is also set apart from the
      // first group.
      for (var i = 0; i < histories.Length; i++)
      {
        // Add a spacer to separate children
        ChildrenPanel.Children.Add(new Separator
        {
          HorizontalAlignment = HorizontalAlignment.Stretch,
          VerticalAlignment = VerticalAlignment.Top,
          Padding = new Thickness(0, 2, 0, 2)
        });

        var frameworkElement = histories[i];
        frameworkElement.HorizontalAlignment = HorizontalAlignment.Stretch;
        frameworkElement.VerticalAlignment = VerticalAlignment.Top;
        frameworkElement.Margin = new Thickness(2, 2, 2, 2);
        ChildrenPanel.Children.Add(histories[i]);
      }
    }

    #region PagedControl stuff


    private class ChildHistoryPagedControl : PagedControl
    {
      private readonly IProperty<int> myDesiredPageSizeProperty = new Property<int>
        ("ChildHistoryPagedControl.DesiredPageSize", 5);

      public override void Update(IEnumerable<object> range)
      {
      }

      public override IProperty<int> DesiredPageSize
      {
        get { return myDesiredPageSizeProperty; }
      }
    }

    private class ChildHistoryItemPagedSource : IPagedSource
    {
      private readonly IProperty<string> myFilterTextProperty;
      private readonly IProperty<int> myItemCountProperty;
      private readonly IList<FrameworkElement> myChildren;

      public IProperty<string> FilterText
      {
        get { return myFilterTextProperty; }
      }

      public IProperty<int> ItemCount
      {
        get { return myItemCountProperty; }
      }

      /// <summary>
      /// ItemCount is fixed at construction, so later changes to the list do not update it.
      /// FilterText is set to empty but is not applied to the children here.
      /// </summary>
      public ChildHistoryItemPagedSource(IList<FrameworkElement> children)
      {
        myFilterTextProperty = new Property<string>("ChildHistoryFilterTextProperty");
        myItemCountProperty = new Property<int>("ChildHistoryItemCountProperty");
        myChildren = children;

        myItemCountProperty.Value = myChildren.Count;
        myFilterTextProperty.Value = string.Empty;
      }

      /// <summary>
      /// Returns children in the half-open range [start, end). For example, start 5 and end 10
      /// yields children 5 to 9 in slots 0 to 4. The loop stops once i reaches end instead of
      /// walking the whole list.
      /// </summary>
      public IEnumerable<object> GetItemsRange(int start, int end)
      {
        Assertion.Assert(start <= end, "start <= end");
        Assertion.Assert(start >= 0, "start >= 0");
        // End may equal the count, so the last page of children can be requested through this
        // method.
        Assertion.Assert(end <= myChildren.Count, "end <= myChildren.Count");

        var length = end - start;
        var items = new FrameworkElement[length];
        var i = 0;
        foreach (var child in myChildren)
        {
          if (i >= start && i < end)
            items[i - start] = child;
          if (i >= end)
            break;

          i++;
        }
        return items;
      }
    }
    #endregion
  }
}
