/*
 * Shows a coverage tree model as a WPF TreeView under a header grid of buttons, one per column:
 * the symbol column first, then the presenter's details columns. Setting Model, SortColumn or
 * SortDirection, or clicking a header, calls Fill. Fill throws away all rows and rebuilds them
 * recursively, sorted by the sort column's comparer, with previously expanded nodes expanded
 * again. myItems maps each model node to its current row, and Select, Expand, Focus and
 * BringIntoView look nodes up there, so they work only for nodes of the last fill. Navigation is
 * raised through the TryNavigateAsync signal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Views.Interface;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.Lifetimes;
using JetBrains.UI.Controls.TreeGrid;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Views
{
  /// <summary>
  /// The coverage tree's control: a row of column headers (a click sorts by the column, again turns the order round) over
  /// a tree of the model's nodes, each row showing the node's cells in the columns (a cell of a type that a template
  /// factory knows in its template, the symbol with its coverage, other cells as text). Enter or a double click navigates
  /// to the node's code.
  /// </summary>
  internal class CoverageTreeView : DockPanel
  {
    /// <summary>
    /// Handed to each cell template factory in MakeCell.
    /// </summary>
    private readonly Lifetime myLifetime;
    private readonly ICoverageTreeFeaturePresenter myPresenter;
    private readonly IList<ICoverageTreeCellTemplateFactory> myCellTemplateFactories;
    /// <summary>
    /// Columns in display order: index i here matches ColumnsDefinitions[i] and column i of every
    /// row, which MakeItems and MakeRow rely on.
    /// </summary>
    private readonly List<ICoverageTreeColumnPresenter> myColumns;
    private readonly Grid myHeader = new Grid();
    private readonly TreeView myTree = new TreeView();
    /// <summary>
    /// Maps each model node to its row as of the last Fill; it is rebuilt from empty on each fill,
    /// so a node's row object changes after every sort or model change.
    /// </summary>
    private readonly Dictionary<TreeModelNode, TreeViewItem> myItems = new Dictionary<TreeModelNode, TreeViewItem>();
    private TreeModel myModel;
    /// <summary>
    /// Starts at the primary (symbol) column, ascending.
    /// </summary>
    private ColumnDefinition mySortColumn;
    private ListSortDirection mySortDirection = ListSortDirection.Ascending;

    public CoverageTreeView(Lifetime lifetime, DefaultActionInvocator actionInvocator, ICoverageTreeFeaturePresenter presenter,
      IEnumerable<ICoverageTreeCellTemplateFactory> cellTemplateFactories, IColorThemeManager colorThemeManager, IUIApplication environment,
      IActionManager actionManager, IActionBarManager actionBarManager, IWindowsHookManager windowsHookManager)
    {
      myLifetime = lifetime;
      myPresenter = presenter;
      myCellTemplateFactories = cellTemplateFactories.ToList();
      // The symbol column goes first, so it gets the first header cell and becomes
      // PrimaryColumnDefinition.
      myColumns = new List<ICoverageTreeColumnPresenter> {presenter.SymbolColumnPresenter};
      myColumns.AddRange(presenter.DetailsColumnPresenters);
      TryNavigateAsync = new Signal<InOutEventArgs<CoverageNodeId, Task<bool>>>(lifetime, "CoverageTreeView.TryNavigateAsync");

      foreach (var column in myColumns)
      {
        // The symbol column starts 300 wide and the others 100. The same definition object goes
        // into the header grid and ColumnsDefinitions, and each row binds its column widths to it,
        // so resizing a header column resizes that column in all rows.
        var definition = new ColumnDefinition {Name = column.Name, Width = new GridLength(column == presenter.SymbolColumnPresenter ? 300 : 100)};
        ColumnsDefinitions.Add(definition);
        myHeader.ColumnDefinitions.Add(definition);
        var header = new Button {Content = column.Caption, HorizontalContentAlignment = HorizontalAlignment.Left};
        // The lambda captures this iteration's definition, so each header sorts by its own column.
        header.Click += (sender, args) => SortBy(definition);
        // Children.Count equals the number of headers added so far, so each button lands in its
        // own column.
        Grid.SetColumn(header, myHeader.Children.Count);
        myHeader.Children.Add(header);
      }
      PrimaryColumnDefinition = ColumnsDefinitions[0];
      mySortColumn = PrimaryColumnDefinition;

      SetDock(myHeader, Dock.Top);
      Children.Add(myHeader);
      Children.Add(myTree);
      // The TreeView has one selected item, so selection is single; GetSelectedNodes reflects
      // that.
      myTree.SelectedItemChanged += (sender, args) => SelectedNodesChanged?.Invoke(this, EventArgs.Empty);
      myTree.MouseDoubleClick += (sender, args) => NavigateToSelected();
      myTree.KeyDown += (sender, args) =>
      {
        if (args.Key == System.Windows.Input.Key.Enter)
          NavigateToSelected();
      };
    }

    public event EventHandler SelectedNodesChanged;

    /// <summary>Asked with the node to navigate to; answers whether its code was shown.</summary>
    public Signal<InOutEventArgs<CoverageNodeId, Task<bool>>> TryNavigateAsync { get; }

    public IList<ColumnDefinition> ColumnsDefinitions { get; } = new List<ColumnDefinition>();

    public ColumnDefinition PrimaryColumnDefinition { get; }

    /// <summary>
    /// Each setter rebuilds all rows at once; setting both sort properties rebuilds twice.
    /// </summary>
    public ColumnDefinition SortColumn
    {
      get => mySortColumn;
      set
      {
        mySortColumn = value;
        Fill();
      }
    }

    public ListSortDirection SortDirection
    {
      get => mySortDirection;
      set
      {
        mySortDirection = value;
        Fill();
      }
    }

    public TreeModel Model
    {
      get => myModel;
      set
      {
        myModel = value;
        Fill();
      }
    }

    /// <summary>
    /// Null when nothing is selected; the row's Tag holds the model node set in MakeItems.
    /// </summary>
    public TreeModelNode SelectedNode => (myTree.SelectedItem as TreeViewItem)?.Tag as TreeModelNode;

    /// <summary>
    /// includeHidden has no effect; at most one node is returned.
    /// </summary>
    public IEnumerable<TreeModelNode> GetSelectedNodes(bool includeHidden) =>
      SelectedNode == null ? Enumerable.Empty<TreeModelNode>() : new[] {SelectedNode};

    /// <summary>
    /// Copies the pairs into a list, so Fill can clear myItems after reading it.
    /// </summary>
    public IEnumerable<TreeModelNode> GetExpandedNodes() => myItems.Where(pair => pair.Value.IsExpanded).Select(pair => pair.Key).ToList();

    public void Select(TreeModelNode node)
    {
      if (myItems.TryGetValue(node, out var item))
        item.IsSelected = true;
    }

    public void Expand(TreeModelNode node)
    {
      // Walks from the node up to the root, expanding every ancestor that has a row, so the node
      // itself is expanded too; nodes without a row are skipped.
      for (var current = node; current != null; current = current.Parent)
        if (myItems.TryGetValue(current, out var item))
          item.IsExpanded = true;
    }

    public void CollapseAll()
    {
      foreach (var item in myItems.Values)
        item.IsExpanded = false;
    }

    /// <summary>Shows the node's row, its parents expanded, and gives it the focus when asked.</summary>
    public void Focus(TreeModelNode node, bool expandParents, bool focusRow)
    {
      // Expanding starts at the parent, so the node's own expansion is left as it is.
      if (expandParents && node.Parent != null)
        Expand(node.Parent);
      if (focusRow && myItems.TryGetValue(node, out var item))
        item.Focus();
    }

    public void BringIntoView(TreeModelNode node)
    {
      if (myItems.TryGetValue(node, out var item))
        item.BringIntoView();
    }

    public PopupWindowContextSource CreateWindowContextSource() => new PopupWindowContextSource();

    private void NavigateToSelected()
    {
      // Does nothing when nothing is selected or the node's value is not
      // CoverageTreeModelNodeData; the signal's answer is not awaited here.
      if (SelectedNode?.DataValue is CoverageTreeModelNodeData data)
        TryNavigateAsync.FireInOut(data.Id);
    }

    private void SortBy(ColumnDefinition column)
    {
      // A click on the current sort column while ascending gives descending; any other click gives
      // ascending. For example, with Symbol ascending, a click on Symbol gives descending, a
      // second click gives ascending, and a click on another column gives ascending.
      mySortDirection = column == mySortColumn && mySortDirection == ListSortDirection.Ascending
        ? ListSortDirection.Descending
        : ListSortDirection.Ascending;
      mySortColumn = column;
      // Sets the fields rather than the properties, so the rows are rebuilt once, not twice.
      Fill();
    }

    /// <summary>Makes the rows again from the model, in the sort column's order, keeping what was expanded.</summary>
    private void Fill()
    {
      // Read before myItems is cleared. Expansion is remembered by model node, so it survives only
      // where the model keeps the same node objects.
      var expanded = new HashSet<TreeModelNode>(GetExpandedNodes());
      myItems.Clear();
      myTree.Items.Clear();
      // With no model the view is left empty.
      if (myModel == null)
        return;
      foreach (var item in MakeItems(myModel.RootsUnsorted, expanded))
        myTree.Items.Add(item);
    }

    private IEnumerable<TreeViewItem> MakeItems(IEnumerable<TreeModelNode> nodes, ISet<TreeModelNode> expanded)
    {
      // Finds the presenter column by the definition's index, which works because myColumns and
      // ColumnsDefinitions are filled in the same order.
      var column = myColumns[ColumnsDefinitions.IndexOf(mySortColumn)];
      var description = new CoverageTreeColumnSortDescription(this, column);
      // Each level is sorted on its own, with children under their own parent; OrderBy is stable,
      // so nodes that compare equal keep the model's order. The method yields lazily, so rows and
      // myItems entries are made as Fill enumerates.
      foreach (var node in nodes.OrderBy(node => node, Comparer<TreeModelNode>.Create(description.Compare)))
      {
        // The node's expansion is restored from the set taken before the clear.
        var item = new TreeViewItem {Tag = node, Header = MakeRow(node), IsExpanded = expanded.Contains(node)};
        myItems[node] = item;
        foreach (var child in MakeItems(node.ChildrenUnsorted, expanded))
          item.Items.Add(child);
        yield return item;
      }
    }

    private UIElement MakeRow(TreeModelNode node)
    {
      var row = new Grid();
      var data = (CoverageTreeModelNodeData) node.DataValue;
      for (var i = 0; i < myColumns.Count; i++)
      {
        var definition = new ColumnDefinition();
        // Binds the row's column width to the shared header definition, so every row lines up with
        // the header.
        definition.SetBinding(ColumnDefinition.WidthProperty, new System.Windows.Data.Binding(nameof(ColumnDefinition.Width)) {Source = ColumnsDefinitions[i]});
        row.ColumnDefinitions.Add(definition);
        // Every node's CellsData must hold a key for each column's Name, or the indexer throws.
        var cell = MakeCell(data.CellsData[myColumns[i].Name]);
        Grid.SetColumn(cell, i);
        row.Children.Add(cell);
      }
      return row;
    }

    private UIElement MakeCell(object cellData)
    {
      // The first factory whose CellDataType accepts the cell is used, so factory order decides
      // between overlapping types; a null cell never gets a template.
      var factory = myCellTemplateFactories.FirstOrDefault(f => cellData != null && f.CellDataType.IsInstanceOfType(cellData));
      if (factory != null)
      {
        // The template gets the cell data as its DataContext when it is a FrameworkElement.
        var template = factory.CreateCellTemplate(myLifetime);
        (template as FrameworkElement)?.SetValue(DataContextProperty, cellData);
        return template;
      }
      // Fallback for symbol cells: text Foo at 75% with 3 of 4 statements covered shows "Foo  75%
      // (3/4)".
      if (cellData is SymbolCellData symbol)
        return new TextBlock {Text = $"{symbol.Text}  {symbol.CoveragePercent}% ({symbol.CoveredStatements}/{symbol.TotalStatements})"};
      // Any other cell shows its ToString, or empty text for null.
      return new TextBlock {Text = cellData?.ToString() ?? string.Empty};
    }
  }
}
