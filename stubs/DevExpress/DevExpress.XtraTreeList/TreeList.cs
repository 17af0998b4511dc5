// Stand-in for DevExpress's tree list (not served): a WinForms control that holds a tree of nodes; a node is appended
// under its parent (at the top level for none), made by CreateNode, which a derived tree list overrides to make its own
// nodes; updates are batched between BeginUpdate and EndUpdate; the focus is on one node or none; its looks and the
// layout of its rows are kept. Its columns, editors and options: the editor of the focused cell is shown, checks its value
// and posts it to the cell, as the user edits it; the values that cells show are asked of the handlers. It draws nothing.
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  public class TreeList : Control
  {
    private int myNextId;

    public TreeList()
    {
      Nodes = new TreeListNodes(this, null);
      ViewInfo = new ViewInfo.TreeListViewInfo(this);
    }

    /// <summary>The looks of the tree list's parts.</summary>
    public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();

    /// <summary>The layout of the rows.</summary>
    public ViewInfo.TreeListViewInfo ViewInfo { get; }

    /// <summary>The height of a row, in pixels.</summary>
    public int RowHeight { get; set; } = 18;

    /// <summary>Whether the tree list has the focus.</summary>
    public bool HasFocus => Focused;

    /// <summary>The top-level nodes.</summary>
    public TreeListNodes Nodes { get; }

    private TreeListNode myFocusedNode;

    /// <summary>The node that has the focus; null for none. Setting another tells FocusedNodeChanged.</summary>
    public TreeListNode FocusedNode
    {
      get => myFocusedNode;
      set
      {
        if (myFocusedNode == value)
          return;
        var oldNode = myFocusedNode;
        myFocusedNode = value;
        FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(oldNode, value));
      }
    }

    public event FocusedNodeChangedEventHandler FocusedNodeChanged;

    /// <summary>The nodes selected; a change tells SelectionChanged.</summary>
    public TreeListMultiSelection Selection => mySelection ?? (mySelection = new TreeListMultiSelection(() => SelectionChanged?.Invoke(this, EventArgs.Empty)));

    private TreeListMultiSelection mySelection;

    public event EventHandler SelectionChanged;

    private int myTopVisibleNodeIndex;

    /// <summary>The index of the first row shown (scrolled vertically); setting another tells TopVisibleNodeIndexChanged.</summary>
    public int TopVisibleNodeIndex
    {
      get => myTopVisibleNodeIndex;
      set
      {
        if (myTopVisibleNodeIndex == value)
          return;
        myTopVisibleNodeIndex = value;
        TopVisibleNodeIndexChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler TopVisibleNodeIndexChanged;

    private int myLeftCoord;

    /// <summary>How far the rows are scrolled horizontally; setting another tells LeftCoordChanged.</summary>
    public int LeftCoord
    {
      get => myLeftCoord;
      set
      {
        if (myLeftCoord == value)
          return;
        myLeftCoord = value;
        LeftCoordChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler LeftCoordChanged;

    /// <summary>How many BeginUpdate calls wait for their EndUpdate.</summary>
    protected int UpdateLockCount { get; private set; }

    /// <summary>Makes a node under the parent (at the top level for null) and appends it after the parent's others; the
    /// data are the values of its cells (an array, or the one value), which the stand-in doesn't draw.</summary>
    public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
    {
      var owner = parentNode?.Nodes ?? Nodes;
      var node = CreateNode(myNextId++, owner);
      node.CellValues = nodeData as object[] ?? (nodeData == null ? new object[0] : new[] { nodeData });
      owner.Add(node);
      return node;
    }

    /// <summary>Drops every node, the focus and the selection with them.</summary>
    public void ClearNodes()
    {
      FocusedNode = null;
      Selection.Clear();
      Nodes.Clear();
      LayoutChanged();
    }

    /// <summary>Makes a node of the owner's list.</summary>
    protected virtual TreeListNode CreateNode(int nodeId, TreeListNodes owner) => new TreeListNode(nodeId, owner);

    /// <summary>Expands every node.</summary>
    public void ExpandAll()
    {
      foreach (TreeListNode node in Nodes)
        node.ExpandAll();
    }

    /// <summary>Collapses every node.</summary>
    public void CollapseAll()
    {
      void Collapse(TreeListNodes nodes)
      {
        foreach (TreeListNode node in nodes)
        {
          node.Expanded = false;
          Collapse(node.Nodes);
        }
      }
      Collapse(Nodes);
    }

    /// <summary>The columns; each cell of a row is a node's value in a column.</summary>
    public Columns.TreeListColumnCollection Columns { get; } = new Columns.TreeListColumnCollection();

    /// <summary>The column of the focused cell; null for none.</summary>
    public Columns.TreeListColumn FocusedColumn { get; set; }

    /// <summary>The editors that the cells use.</summary>
    public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();

    public ShowButtonModeEnum ShowButtonMode { get; set; }

    public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();

    public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();

    public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();

    /// <summary>Asked for the value a cell shows.</summary>
    public event EventHandler<GetNodeDisplayValueEventArgs> GetNodeDisplayValue;

    /// <summary>Told of a value an editor posted to a cell.</summary>
    public event EventHandler<CellValueChangedEventArgs> CellValueChanged;

    /// <summary>Asked for the editor of a cell (the column's unless a handler gives another).</summary>
    public event EventHandler<GetCustomNodeCellEditEventArgs> CustomNodeCellEdit;

    /// <summary>Asked before the focused cell's editor is shown; a handler may cancel it.</summary>
    public event System.ComponentModel.CancelEventHandler ShowingEditor;

    public event EventHandler ShownEditor;

    public event EventHandler HiddenEditor;

    /// <summary>Asked to check an editor's value before it is posted; a value found not valid is kept from the cell.</summary>
    public event DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler ValidatingEditor;

    /// <summary>The editor shown in the focused cell; null for none.</summary>
    public Control ActiveEditor { get; private set; }

    /// <summary>The value in the editor shown (for a drop-down list, the item chosen).</summary>
    public object EditingValue { get; set; }

    /// <summary>The value the cell of the node and column shows.</summary>
    public object GetDisplayValue(TreeListNode node, Columns.TreeListColumn column)
    {
      var cellValues = node.CellValues;
      var args = new GetNodeDisplayValueEventArgs(node, column,
        cellValues != null && column.AbsoluteIndex >= 0 && column.AbsoluteIndex < cellValues.Length ? cellValues[column.AbsoluteIndex] : null);
      GetNodeDisplayValue?.Invoke(this, args);
      return args.Value;
    }

    /// <summary>Shows the editor of the focused cell (the user starts editing it): only in an editable tree list, a
    /// column that isn't read-only, and when no handler cancels it. A drop-down list's editor lists its items. False when
    /// none is shown.</summary>
    public bool ShowEditor()
    {
      if (FocusedNode == null || FocusedColumn == null || !OptionsBehavior.Editable || FocusedColumn.OptionsColumn.ReadOnly)
        return false;
      var showing = new System.ComponentModel.CancelEventArgs();
      ShowingEditor?.Invoke(this, showing);
      if (showing.Cancel)
        return false;
      var cellEdit = new GetCustomNodeCellEditEventArgs(FocusedNode, FocusedColumn);
      CustomNodeCellEdit?.Invoke(this, cellEdit);
      if (cellEdit.RepositoryItem is DevExpress.XtraEditors.Repository.RepositoryItemComboBox comboBox)
      {
        var combo = new ComboBox {DropDownStyle = ComboBoxStyle.DropDownList};
        combo.Items.AddRange(comboBox.Items.ToArray());
        combo.SelectedIndexChanged += (sender, args) => EditingValue = combo.SelectedItem;
        ActiveEditor = combo;
      }
      else
      {
        var textBox = new TextBox();
        textBox.TextChanged += (sender, args) => EditingValue = textBox.Text;
        ActiveEditor = textBox;
      }
      EditingValue = GetDisplayValue(FocusedNode, FocusedColumn);
      ShownEditor?.Invoke(this, EventArgs.Empty);
      return true;
    }

    /// <summary>Posts the editor's value to the focused cell, unless the check rejects it.</summary>
    public void PostEditor()
    {
      if (ActiveEditor == null)
        return;
      var validating = new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs(EditingValue);
      ValidatingEditor?.Invoke(this, validating);
      if (!validating.Valid)
        return;
      CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(FocusedNode, FocusedColumn, validating.Value));
    }

    /// <summary>Closes the editor shown, its value posted.</summary>
    public void CloseEditor()
    {
      if (ActiveEditor == null)
        return;
      PostEditor();
      ActiveEditor.Dispose();
      ActiveEditor = null;
      HiddenEditor?.Invoke(this, EventArgs.Empty);
    }

    public void BeginUpdate() => UpdateLockCount++;

    public void EndUpdate()
    {
      if (UpdateLockCount > 0 && --UpdateLockCount == 0)
        LayoutChanged();
    }

    /// <summary>Lays the rows out again after the nodes changed.</summary>
    public virtual void LayoutChanged() => Invalidate();
  }
}
