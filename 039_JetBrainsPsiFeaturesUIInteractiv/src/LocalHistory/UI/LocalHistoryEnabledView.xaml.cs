/*
 * Hosts the local history content: a filter panel, the history list and, optionally, a preview
 * pane for the selected item, placed to the right of or below the list. LoadLayout rebuilds the
 * whole grid under a read lock whenever the preview flag or the orientation property changes, and
 * picks one of three layout builders. The list view and the preview content control are created
 * once and then reused across rebuilds, so the list's state and the selection wiring survive a
 * layout change. Splitter drags write the list's column width or row height back into properties
 * that the next rebuild reads.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  public partial class LocalHistoryEnabledView : UserControl
  {
    /// <summary>
    /// Scopes the read-lock queueing in LoadLayout, and is passed to the list view when it is
    /// created.
    /// </summary>
    private readonly Lifetime myLifetime;
    private readonly ILocalHistoryManager myHistoryManager;
    private readonly ILocalHistoryDisplay myDisplay;
    private readonly IFilteredHistory myFilteredHistory;
    private readonly IShellLocks myLocks;
    /// <summary>
    /// Created lazily by whichever layout builder runs first, then moved between layouts rather
    /// than recreated.
    /// </summary>
    private LocalHistoryListView myListView;
    /// <summary>
    /// Preview pane, created only by the two preview layouts; creating it is also when
    /// UpdateContent gets attached to list selection.
    /// </summary>
    private ContentControl myContentControl;

    public LocalHistoryEnabledView(Lifetime lifetime, ILocalHistoryManager historyManager, IShellLocks locks,
      IFilteredHistory filteredHistory, ILocalHistoryDisplay display)
    {
      myLifetime = lifetime;
      myHistoryManager = historyManager;
      myLocks = locks;
      myFilteredHistory = filteredHistory;
      myDisplay = display;
      InitializeComponent();
      LoadLayout();
      // The LoadLayout call above builds the first layout, and these subscriptions rebuild it
      // after each later change of either property for as long as the lifetime lasts.
      ShowPreviewProperty.Change.Advise(lifetime, LoadLayout);
      OrientationProperty.Change.Advise(lifetime, LoadLayout);
    }

    public IProperty<bool> ShowPreviewProperty { get; private set; }
    public IProperty<Orientation> OrientationProperty { get; private set; }
    public IProperty<double> VerticalSplitterPositionProperty { get; private set; }
    public IProperty<double> HorizontalSplitterPositionProperty { get; private set; }

    private void LoadLayout()
    {
      // Runs the rebuild under a read lock, and queues it when the lock cannot be taken at once.
      myLocks.ExecuteOrQueueReadLock(myLifetime, "LoadLayout", () =>
        {
          // Nested grids are emptied first because the reused list view and content control may
          // sit inside one of them. A WPF element can have only one parent, so adding either
          // element to a new grid while it is still attached elsewhere would throw.
          foreach (var grid in Layout.Children.OfType<Grid>())
          {
            grid.Children.Clear();
          }

          Layout.Children.Clear();
          Layout.RowDefinitions.Clear();
          Layout.ColumnDefinitions.Clear();

          // Horizontal puts the preview below the list and Vertical puts it to the right; any
          // other value throws.
          if (ShowPreviewProperty.Value)
          {
            switch (OrientationProperty.Value)
            {
              case Orientation.Horizontal:
                LoadPreviewBottomLayout();
                break;
              case Orientation.Vertical:
                LoadPreviewRightLayout();
                break;
              default:
                throw new ArgumentOutOfRangeException();
            }
          }
          else
          {
            LoadNoPreviewLayout();
          }
        }
      );
    }

    /// <summary>
    /// The outer grid puts the filter panel in an auto-height row 0 and an inner grid in row 1. The
    /// inner grid holds the list in column 0, a 4-pixel splitter in an auto column 1, and the
    /// preview in a star column 2 that takes the remaining width.
    /// </summary>
    private void LoadPreviewRightLayout()
    {
      Layout.Background = myDisplay.PreviewBackgroundBrush;
      var firstGrid = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Background = new SolidColorBrush(Colors.Transparent) };

      Layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
      Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

      var filterPanel = new LocalHistoryFilterPanel(myFilteredHistory);
      Grid.SetRow(filterPanel, 0);
      Grid.SetColumn(filterPanel, 0);

      Layout.Children.Add(filterPanel);

      Grid.SetRow(firstGrid, 1);
      Grid.SetColumn(firstGrid, 0);

      Layout.Children.Add(firstGrid);

      firstGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

      var listColumn = new ColumnDefinition();
      firstGrid.ColumnDefinitions.Add(listColumn);
      firstGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      firstGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

      // Reusing the list keeps its paging and search state, and LoadLayout has already detached it
      // from its previous parent.
      if (myListView == null)
      {
        myListView = new LocalHistoryListView(myLifetime, myHistoryManager, myDisplay, myFilteredHistory, myLocks)
          { Background = myDisplay.WindowBackgroundBrush };
      }

      Grid.SetRow(myListView, 0);
      Grid.SetColumn(myListView, 0);

      firstGrid.Children.Add(myListView);

      var gridSplitter = new GridSplitter
      {
        HorizontalAlignment = HorizontalAlignment.Center,
        VerticalAlignment = VerticalAlignment.Stretch,
        Background = myDisplay.ControlBrush,
        Width = 4
      };

      // A stored width of 300 fixes the list column at 300 pixels; zero or a negative value lets
      // the column size to its content.
      listColumn.Width = VerticalSplitterPositionProperty.Value > 0
        ? new GridLength(VerticalSplitterPositionProperty.Value)
        : new GridLength(1, GridUnitType.Auto);

      // MelbeTra disable once ConvertToLambdaExpression
      gridSplitter.DragCompleted += (sender, args) =>
      {
        // ActualWidth is the rendered width after the drag, so the next rebuild restores the
        // user's split.
        VerticalSplitterPositionProperty.Value = listColumn.ActualWidth;
      };

      Grid.SetRow(gridSplitter, 0);
      Grid.SetColumn(gridSplitter, 1);

      firstGrid.Children.Add(gridSplitter);

      // Whichever preview layout creates the control sets its background: the preview brush here,
      // white in the bottom layout. Later rebuilds keep that background.
      if (myContentControl == null)
      {
        myContentControl = new ContentControl
        {
          VerticalAlignment = VerticalAlignment.Stretch,
          HorizontalAlignment = HorizontalAlignment.Stretch,
          HorizontalContentAlignment = HorizontalAlignment.Stretch,
          VerticalContentAlignment = VerticalAlignment.Stretch,
          Background = myDisplay.PreviewBackgroundBrush
        };

        // Subscribing inside this null check attaches UpdateContent once, even though the layout
        // is rebuilt many times.
        myListView.SelectedItemChanged += UpdateContent;
      }

      Grid.SetRow(myContentControl, 0);
      Grid.SetColumn(myContentControl, 2);

      firstGrid.Children.Add(myContentControl);
    }

    /// <summary>
    /// Asks the presenter of the item's originating provider to build a view for the selected item;
    /// a null selection clears the preview.
    /// </summary>
    private void UpdateContent(LocalHistoryItemView itemView)
    {
      if (itemView != null)
        myContentControl.Content = itemView.Item.OriginatingProvider.Presenter.BuildView(itemView.Item, myDisplay);
      else
        myContentControl.Content = null;
    }

    /// <summary>
    /// Uses one column and four rows: an auto row for the filter panel, a list row sized from the
    /// stored splitter height, an auto row for a 2-pixel splitter, and a star row that gives the
    /// preview the rest.
    /// </summary>
    private void LoadPreviewBottomLayout()
    {
      var filterPanelRow = new RowDefinition { Height = GridLength.Auto };
      var listRow = new RowDefinition { Height = GridLength.Auto };

      Layout.RowDefinitions.Add(filterPanelRow);
      Layout.RowDefinitions.Add(listRow);
      Layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
      Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

      var filterPanel = new LocalHistoryFilterPanel(myFilteredHistory);
      Grid.SetRow(filterPanel, 0);
      Grid.SetColumn(filterPanel, 0);

      Layout.Children.Add(filterPanel);

      if (myListView == null)
      {
        myListView = new LocalHistoryListView(myLifetime, myHistoryManager, myDisplay, myFilteredHistory, myLocks)
        {
          Background = myDisplay.WindowBackgroundBrush
        };
      }

      Grid.SetRow(myListView, 1);
      Grid.SetColumn(myListView, 0);

      Layout.Children.Add(myListView);

      var gridSplitter = new GridSplitter
      {
        ResizeDirection = GridResizeDirection.Rows,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Center,
        Background = new SolidColorBrush(Colors.Gray),
        Height = 2,
      };

      // Same rule as the vertical split: a positive stored height such as 200 fixes the list row
      // at 200 pixels, otherwise the row sizes to its content.
      listRow.Height = HorizontalSplitterPositionProperty.Value > 0
        ? new GridLength(HorizontalSplitterPositionProperty.Value)
        : new GridLength(1, GridUnitType.Auto);

      // MelbeTra disable once ConvertToLambdaExpression
      gridSplitter.DragCompleted += (sender, args) =>
      {
        // Saves the list row's rendered height so the next rebuild in this orientation keeps it.
        HorizontalSplitterPositionProperty.Value = listRow.ActualHeight;
      };

      Grid.SetRow(gridSplitter, 2);
      Grid.SetColumn(gridSplitter, 0);

      Layout.Children.Add(gridSplitter);

      if (myContentControl == null)
      {
        myContentControl = new ContentControl
        {
          VerticalAlignment = VerticalAlignment.Stretch,
          HorizontalAlignment = HorizontalAlignment.Stretch,
          HorizontalContentAlignment = HorizontalAlignment.Stretch,
          VerticalContentAlignment = VerticalAlignment.Stretch,
          Background = new SolidColorBrush(Colors.White)
        };

        myListView.SelectedItemChanged += UpdateContent;
      }

      Grid.SetRow(myContentControl, 3);
      Grid.SetColumn(myContentControl, 0);

      Layout.Children.Add(myContentControl);
    }

    /// <summary>
    /// Shows only the filter panel and the list. The content control, if it exists, stays detached
    /// and keeps its last content and its selection subscription.
    /// </summary>
    private void LoadNoPreviewLayout()
    {
      Layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
      Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

      var filterPanel = new LocalHistoryFilterPanel(myFilteredHistory);
      Grid.SetRow(filterPanel, 0);
      Grid.SetColumn(filterPanel, 0);

      Layout.Children.Add(filterPanel);

      if (myListView == null)
      {
        myListView = new LocalHistoryListView(myLifetime, myHistoryManager, myDisplay, myFilteredHistory, myLocks)
        {
          Background = myDisplay.WindowBackgroundBrush
        };
      }

      Grid.SetRow(myListView, 1);
      Grid.SetColumn(myListView, 0);

      Layout.Children.Add(myListView);
    }
  }
}
