using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.LabelModels;

namespace  zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Default implementation of <see cref="ITable"/>.
  /// </summary>
  /// <remarks>Adding, removing and changing stripes (<see cref="IStripe"/>) and labels 
  /// (<see cref="ILabel"/>) raises the corresponding events and, if an <see cref="IUndoManager"/> is available,
  /// records an undoable step.</remarks>
  [TypeConverter(typeof(TableModelConverter))]
  public partial class DefaultTable : ITable, ICloneable
  {
    private InsetsD insets;
    private readonly LookupChain rowLookupChain;
    private readonly LookupChain columnLookupChain;
    private readonly LookupChain stripeLookupChain;
    private readonly LookupChain tableLookupChain;
    private readonly ILookupRegistry registry;
    private IGroupNodeDefaults defaultRowDefinition;
    private IGroupNodeDefaults defaultColumnDefinition;
    private readonly RootRowItem rowRootItem;
    private readonly RootColumnItem columnRootItem;
    private static IUndoManager undoSupport_;
    private IChainedLookup supportDecorator_;
    private IChainedLookup graphDecorator_;
    private static IGraph owner_;
    private InsetsD actualInsets;
    private readonly IList<IRow> rows = new List<IRow>();
    private readonly IList<IColumn> columns = new List<IColumn>();
    private readonly ChangeCounter changeCounter = new ChangeCounter();
    private readonly StructureCounter structureCounter = new StructureCounter();
    private PointD relativeLocation = PointD.Origin;
    private readonly GeometryBase layout = new zaldaNia.Canvas.Geometry.Rectangle();
    private long lastLayoutChangedToken = -1;
    private long lastInsetsChangedToken = -1;

    /// <summary>
    /// Initializes a new instance of the <see cref="DefaultTable"/> class.
    /// </summary>
    public DefaultTable()
    {
      registry = new DecorationRegistry(this);
      stripeLookupChain = new LookupChain();
      // Row and column chains start with the item's own lookup, then the shared stripe chain, then
      // the type-specific lookup. Decorations on IStripe therefore reach both rows and columns.
      stripeLookupChain.Add( new ProviderLookup() );
      stripeLookupChain.Add( new StripeLookup() );

      rowLookupChain = new LookupChain();
      rowLookupChain.Add( new ProviderLookup() );
      // The shared stripe chain is reached through a delegate, so lookups registered on IStripe
      // after construction still apply to rows and columns.
      rowLookupChain.Add( new StripeLookupDelegate( stripeLookupChain ) );
      rowLookupChain.Add( new RowLookup() );

      columnLookupChain = new LookupChain();
      columnLookupChain.Add( new ProviderLookup() );
      columnLookupChain.Add( new StripeLookupDelegate( stripeLookupChain ) );
      columnLookupChain.Add( new ColumnLookup() );

      tableLookupChain = new LookupChain();
      tableLookupChain.Add( new TableLookup(this) );

      rowRootItem = new RootRowItem(this);
      columnRootItem = new RootColumnItem(this);
    }

    /// <summary>
    /// The rows of this instance
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public IEnumerable<IRow> Rows
    {
      get { return rows; }
    }

    /// <summary>
    /// The columns of this instance
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public IEnumerable<IColumn> Columns
    {
      get { return columns; }
    }

    /// <summary>
    /// Gets or sets the Insets. The insets maintain the space between the edges of the table and the border of the 
    /// row/column header.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "0")]
    public InsetsD Insets
    {
      get { return insets; }
      set
      {
        // Changing the table insets bumps the structure counter, so the next Layout read rebuilds
        // both insets and size. Setting an equal value changes nothing.
        if (value != insets) {
          insets = value;
          structureCounter.Count++;
        }
      }
    }

    /// <summary>
    /// Gets or sets the relative location against its owning graph
    /// </summary>
    [DefaultValue(typeof(PointD), "0,0")]
    public PointD RelativeLocation
    {
      get { return relativeLocation; }
      set
      {
        if(relativeLocation != value)
        {
          relativeLocation = value;
          // The location only moves the layout. The change counter is bumped so the cached size is
          // also rechecked on the next read.
          changeCounter.Count++;
          PointExtensions.Set((IMutablePoint)layout, relativeLocation);
        }
      }
    }

    /// <summary>
    /// Gets the layout representation of this instance
    /// </summary>
    public zaldaNia.Canvas.Geometry.IRectangle Layout
    {
      get
      {
        UpdateLayouts();
        return layout;
      }
    }


    private void UpdateLayouts()
    {
      // Both counters are compared against the tokens saved at the last recomputation, so
      // structural edits (sizes, insets) and change edits (adding, removing or moving stripes,
      // location) each make the next read of Layout or GetComputedInsets recompute. The tokens
      // start at -1, so the first read recomputes unless a counter itself is -1.
      if(structureCounter.Count != lastLayoutChangedToken || changeCounter.Count != lastInsetsChangedToken) 
      {
        // UpdateInsets must run before GetPreferredSize, because GetPreferredSize reads
        // actualInsets. In the other order the size would be built from the insets of the previous
        // pass.
        UpdateInsets();
        RectangleExtensions.SetSize(layout, GetPreferredSize());
        // The tokens are saved only after both values are rebuilt, so an exception in between
        // leaves the cache marked stale and the next read tries again.
        lastLayoutChangedToken = structureCounter.Count;
        lastInsetsChangedToken = changeCounter.Count;
      }
    }

    internal InsetsD GetComputedInsets()
    {
      UpdateLayouts();
      return actualInsets;
    }

    private void UpdateInsets()
    {
      double maxTopInset = 0, maxBottomInset = 0, maxLeftInset = 0, maxRightInset = 0;
      // Only the direct children of the root row feed the left and right insets, and only the
      // direct children of the root column feed the top and bottom. Nested stripes are not visited
      // here.
      foreach(IRow row in RootRow.Rows) {
        // The row result is read as [left, right] and the column result below as [top, bottom].
        // Index 0 and 1 mean different sides for the two kinds.
        double[] rs = TableExtensions.Accumulate(row);
        maxLeftInset = Math.Max(maxLeftInset, rs[0]);
        maxRightInset = Math.Max(maxRightInset, rs[1]);
      }
      foreach(IColumn column in RootColumn.Columns) {
        double[] cs = TableExtensions.Accumulate(column);
        maxTopInset = Math.Max(maxTopInset, cs[0]);
        maxBottomInset = Math.Max(maxBottomInset, cs[1]);
      }

      // Each side is the largest header inset among the top-level stripes plus the table's own
      // Insets. For example, row header insets of 30 and 20 on the left plus Insets.Left of 5 give
      // a left value of 35.
      actualInsets = new InsetsD(maxLeftInset + Insets.Left,
                                 maxTopInset + Insets.Top,
                                 maxRightInset + Insets.Right,
                                 maxBottomInset + Insets.Bottom);
    }

    private SizeD GetPreferredSize()
    {
      // This uses the cached actualInsets, so it is only current when UpdateInsets has just run,
      // as it does in UpdateLayouts.
      InsetsD insets = actualInsets;
      double widthSum = 0;
      foreach(IColumn column in Columns) {
        widthSum += StripeExtensions.GetRequiredWidth(column);
      }
      double heightSum = 0;
      foreach(IRow row in Rows) {
        heightSum += StripeExtensions.GetRequiredHeight(row);
      }
      // Width is the sum of the required widths of the top-level columns plus the left and right
      // computed insets. For example, columns needing 100 and 50 with insets 35 and 0 give a width
      // of 185. Height is built the same way from the rows.
      return new SizeD(widthSum + insets.Left + insets.Right,
                       heightSum + insets.Top + insets.Bottom);
    }

    /// <summary>
    /// Returns an instance that implements the given type or <see langword="null"/>.
    /// </summary>
    public virtual object Lookup(Type type)
    {
      return tableLookupChain.Lookup(this, type);
    }

    internal virtual object LookupForItem(IModelItem item, Type t) 
    {
      // Rows are tested before columns. Any other item gets null.
      if(item is IRow) {
        return rowLookupChain.Lookup(item, t);
      } else if(item is IColumn) {
        return columnLookupChain.Lookup(item, t);
      } else {
        return null;
      }
    }

    /// <summary>
    /// Creates a new row and inserts it at the specified index
    /// </summary>
    /// <param name="owner">The owner of the new item</param>
    /// <param name="index">The index of the new item with respect to the owner</param>
    /// <param name="height">The initial height for the new row.</param>
    /// <param name="minHeight">The initial minimum height for the new row.</param>
    /// <param name="insets">The initial insets for the new row.</param>
    /// <param name="style">The initial style for the new row.</param>
    /// <param name="tag">The initial tag for the new row.</param>
    /// <returns>The new row.</returns>
    public virtual IRow AddRow(IRow owner, int index,
                                 double height, double minHeight,
                                 InsetsD insets, INodeStyle style, object tag) 
    {
      IRow row = CreateRow(height, minHeight, insets, style, tag, owner, index);
      IUndoManager support = GetUndoSupport();
      if(support != null) {
        support.AddUnit(new CreateStripeEdit(this, row, owner, index));
      }
      return row;
    }

    private IRow CreateRow(double height, double minHeight, InsetsD insets, INodeStyle style,
                          object tag, IRow owner, int index)
    {
      // create the new row
      TableRow newRow = CreateRow(height, minHeight, insets, style, tag);
      // add it as child of the given owner at the given index
      InsertRow(owner, newRow, index);
      // return the new row
      return newRow;
    }

    private void InsertRow(IRow owner, IRow row, int index)
    {
      // The root is recognised by reference, so only this table's own root item inserts into the
      // top-level list.
      if(owner == rowRootItem)
      {
        // add it as child of the invisible root  
        Register((TableRow)row, index);
        changeCounter.Count++;
        OnStripeCreated(row);
        return;
      }
      TableRow parentRow = owner as TableRow;
      if(parentRow == null)
      {
        throw new ArgumentException("Invalid owner for new row", "owner");
      }
      // add it as child of the given owner at the given index
      parentRow.InsertChild(row, index);
      changeCounter.Count++;
      OnStripeCreated(row);
    }

    private static TableRow CreateRow(double height, double minHeight, InsetsD insets, INodeStyle style, object tag) 
    {
      TableRow newRow = new TableRow();
      newRow.SetMinimumSize(minHeight);
      newRow.SetInsets(insets);
      newRow.SetStyle(style);
      newRow.Tag = tag;
      newRow.SetSize(height);
      return newRow;
    }

    /// <summary>
    /// Creates a new column and inserts it at the specified index
    /// </summary>
    /// <param name="owner">The owner of the new item</param>
    /// <param name="index">The index of the new item with respect to the owner</param>
    /// <param name="width">The initial width for the new column.</param>
    /// <param name="minWidth">The initial minimum width for the new column.</param>
    /// <param name="insets">The initial insets for the new column.</param>
    /// <param name="style">The initial style for the new column.</param>
    /// <param name="tag">The initial tag for the new column.</param>
    /// <returns>The new column.</returns>
    public virtual IColumn AddColumn(IColumn owner, int index,
                                       double width, double minWidth,
                                       InsetsD insets, INodeStyle style, object tag)
    {
      IColumn column = CreateColumn(width, minWidth, insets, style, tag, owner, index);
      IUndoManager support = GetUndoSupport();
      if(support != null) {
        support.AddUnit(new CreateStripeEdit(this, column, owner, index));
      }
      return column;
    }

    private IColumn CreateColumn(double width, double minWidth, InsetsD insets,
                                INodeStyle style, object tag, IColumn owner, int index) 
    {
      // create the new column
      TableColumn newColumn = CreateColumn(width, minWidth, insets, style, tag);
      // add it as child of the given owner at the given index
      InsertColumn(owner, newColumn, index);
      // return the new column
      return newColumn;
    }


    private void InsertColumn(IColumn owner, IColumn column, int index) {
      if(owner == columnRootItem)
      {
        // add it as child of the invisible root  
        Register((TableColumn)column, index);
        changeCounter.Count++;
        OnStripeCreated(column);
        return;
      } 
      TableColumn parentColumn = owner as TableColumn;
      if(parentColumn == null)
      {
        throw new ArgumentException("Invalid owner for new column", "owner");
      }
      // add it as child of the given owner at the given index
      parentColumn.InsertChild(column, index);
      changeCounter.Count++;
      OnStripeCreated(column);
    }

    private void InsertStripe(IStripe owner, IStripe stripe, int index)
    {
      // The owner and the stripe must be of the same kind. A row owner with a column stripe
      // throws.
      if(owner is IColumn && stripe is IColumn)
      {
        InsertColumn((IColumn)owner, (IColumn)stripe, index);
        return;
      }
      if(owner is IRow && stripe is IRow)
      {
        InsertRow((IRow)owner, (IRow)stripe, index);
        return;
      }
      throw new ArgumentException("Invalid types for stripe and owner");
    }

    private static TableColumn CreateColumn(double width, double minWidth, InsetsD insets, INodeStyle style, object tag) 
    {
      TableColumn newColumn = new TableColumn();
      newColumn.SetMinimumSize(minWidth);
      newColumn.SetInsets(insets);
      newColumn.SetStyle(style);
      newColumn.Tag = tag;
      newColumn.SetSize(width);
      return newColumn;
    }

    /// <summary>
    /// Fires the <see cref="StripeCreated"/> event.
    /// </summary>
    /// <param name="stripe">The created stripe.</param>
    protected virtual void OnStripeCreated(IStripe stripe) 
    {
      if(StripeCreated != null)
        StripeCreated(this, new StripeWithOwner(stripe, StripeExtensions.GetParent(stripe)));
    }

    /// <summary>
    /// Fires when a new <see cref="IStripe"/> is created. 
    /// </summary>
    public event SelectionChangedHandler<IStripe> StripeCreated;

    internal virtual void DetachStripe(IStripe stripe) 
    {
      if(stripe is IRootStripe) {
        throw new ArgumentException("Cannot remove the root item", "stripe");
      }

      if(stripe is IRow)
      {
        IRow row = (IRow)stripe;
        // The owner and index are captured before RemoveRow, which clears the owner. The undo step
        // needs them to reinsert the row at the same place.
        IRow owner = row.Owner;
        int index = StripeExtensions.GetIndex(row);
        // The stripe is removed before the undo step is recorded, so a removal that throws leaves
        // no step behind.
        RemoveRow(row);
        IUndoManager support = GetUndoSupport();
        if(support != null)
        {
          support.AddUnit(new RemoveStripeEdit(this, stripe, owner, index));
        }
        return;
      }

      if(stripe is IColumn)
      {
        IColumn column = (IColumn)stripe;
        IColumn owner = column.Owner;
        int index = StripeExtensions.GetIndex(column);
        RemoveColumn(column);
        IUndoManager support = GetUndoSupport();
        if(support != null)
        {
          support.AddUnit(new RemoveStripeEdit(this, stripe, owner, index));
        }
      }
    }

    /// <summary>
    /// Removes a stripe from this instance. Its children are moved to the stripe's parent at the stripe's index.
    /// </summary>
    public virtual void Remove([NotNull] IStripe stripe)
    {
      if(stripe is IRootStripe) {
        throw new ArgumentException("Cannot remove the root item","stripe");
      }

      // The parent and index must be read before DetachStripe, because removal clears the owner.
      IStripe owner = StripeExtensions.GetParent(stripe);
      // A stripe with no parent is not in the hierarchy, and the method then does nothing instead
      // of throwing.
      if(owner != null)
      {
        int index = StripeExtensions.GetIndex(stripe);
        // copy the children first, as detaching changes the hierarchy
        List<IStripe> children = StripeExtensions.GetChildren(stripe).ToList();
        // The stripe is detached before its children are moved, so the index it held is free for
        // them. Only the detach is recorded as an undo step here; each move of a child goes
        // through SetParentAt.
        DetachStripe(stripe);
        // The children are reinserted one by one at the removed stripe's index, which pushes
        // earlier inserts to the right. Reversing first keeps their order. For example, children
        // A, B, C at index 2 are inserted as C, then B, then A, and end up as A, B, C.
        children.Reverse();
        foreach(IStripe child in children) {
          StripeExtensions.SetParentAt(owner, child, index);
        }
      }
    }

    private void RemoveRow(IRow row)
    {
      TableRow tableRow = row as TableRow;
      if(tableRow == null)
      {
        throw new ArgumentException(
            "Cannot remove a row which has not been created by a table instance", "row");
      }
      IRow owner = row.Owner;
      if(owner == rowRootItem)
      {
        Unregister(tableRow);
        changeCounter.Count++;
        OnStripeRemoved(owner, row);
        return;
      }
      TableRow parent = owner as TableRow;
      if(parent == null)
      {
        throw new ArgumentException(
            "Cannot remove a row which has not been created by a table instance", "row");
      }
      parent.RemoveChild(row);
      changeCounter.Count++;
      OnStripeRemoved(owner, row);
    }

    private void RemoveColumn(IColumn column)
    {
      TableColumn tableColumn = column as TableColumn;
      if(tableColumn == null)
      {
        throw new ArgumentException(
            "Cannot remove a column which has not been created by a table instance", "column");
      }
      IColumn owner = column.Owner;
      if(owner == columnRootItem)
      {
        Unregister(tableColumn);
        changeCounter.Count++;
        OnStripeRemoved(owner, column);
        return;
      }
      TableColumn parent = owner as TableColumn;
      if(parent == null)
      {
        throw new ArgumentException(
            "Cannot remove a column which has not been created by a table instance", "column");
      }
      parent.RemoveChild(column);
      changeCounter.Count++;
      OnStripeRemoved(owner, column);
    }

    private void RemoveStripe(IStripe stripe)
    {
      if(stripe is IRootStripe)
      {
        throw new ArgumentException("Cannot remove the root item", "stripe");
      } else if(stripe is IRow)
      {
        RemoveRow((IRow)stripe);
      } else if(stripe is IColumn)
      {
        RemoveColumn((IColumn)stripe);
      }
    }

    /// <summary>
    /// Fires the <see cref="StripeRemoved"/> event.
    /// </summary>
    /// <param name="owner">The owner value for the event.</param>
    /// <param name="label">The stripe value for the event.</param>
    protected virtual void OnStripeRemoved(IStripe owner, IStripe label)
    {
      if (StripeRemoved != null)
        StripeRemoved(this, new StripeWithOwner(label, owner));
    }


    /// <summary>
    /// Fires when a <see cref="IStripe"/> is removed from this instance. 
    /// </summary>
    public event SelectionChangedHandler<IStripe> StripeRemoved;


    /// <summary>
    /// Gets the undo support from this table's lookup or, if there is none, from the lookup of the owning graph.
    /// </summary>
    protected virtual IUndoManager GetUndoSupport() {
      // The table's own lookup is asked first. Only when it yields no manager is the graph found
      // through the table's lookup asked, so each step gets no undo entry when neither has one.
      IUndoManager undoSupport = Lookup(typeof(IUndoManager)) as IUndoManager;

      if(undoSupport == null) {
        IGraph graph = Lookup(typeof(IGraph)) as IGraph;
        if(graph != null) {
          undoSupport = graph.Lookup(typeof(IUndoManager)) as IUndoManager;
        }
      }
      return undoSupport;
    }

    /// <summary>
    /// Decorates the lookup of the tables of all nodes of the specified graph with the given undo support.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="undoSupport">The undo support.</param>
    public static void InstallUndoSupport([NotNull] IGraph graph, 
                                   [NotNull] IUndoManager undoSupport)
    {
      // The undo manager is kept in a static field shared by every DefaultTable. The NodeCreated
      // and NodeChanged handlers read it, so a second install replaces the value that later
      // decorations use.
      undoSupport_ = undoSupport;
      foreach(INode node in graph.Nodes) {
        DecorateNode(node);
      }
      // NodeChanged is handled as well, so a node whose table is replaced also has its new table
      // decorated.
      graph.NodeCreated += OnNodeForUndoSupport;
      graph.NodeChanged += OnNodeForUndoSupport;
    }

    /// <summary>
    /// Decorates the lookup of the tables of all nodes of the specified graph with the graph.
    /// </summary>
    /// <param name="graph">The graph.</param>
    public static void InstallGraph([NotNull] IGraph graph)
    {
      // The graph is kept in a static field that the node handlers read, so it is shared by all
      // tables.
      owner_ = graph;
      foreach(INode node in graph.Nodes) {
        DecorateNode(node, graph);
      }
      graph.NodeCreated += OnNodeForGraph;
      graph.NodeChanged += OnNodeForGraph;
    }

    private static void DecorateNode(INode node)
    {
      // Nodes whose table is missing or is not a DefaultTable are skipped without error.
      DefaultTable table = LookupExtensions.Get<ITable>(node) as DefaultTable;
      if (table != null)
      {
        table.SetUndoSupport(undoSupport_);
      }
    }

    private static void DecorateNode(INode node, IGraph graph)
    {
      DefaultTable table = LookupExtensions.Get<ITable>(node) as DefaultTable;
      if(table != null) { table.DecorateWithGraph(graph); }
    }

    /// <summary>
    /// Decorates the lookup of this table with the given undo support, unless it is already decorated.
    /// </summary>
    /// <param name="support">The undo support.</param>
    public virtual void SetUndoSupport(IUndoManager support)
    {
      ILookupRegistry decorator = LookupExtensions.Get<ILookupRegistry>(this);
      // A table that already carries an undo decoration keeps it. Calling this again with a
      // different manager does not replace the decoration until DetachUndoSupportLookup has
      // removed it.
      if(decorator != null && decorator.HasLookup(typeof(ITable)) && supportDecorator_ == null)
      {
        // The decoration goes on the ITable chain, so Lookup(typeof(IUndoManager)) on this table
        // answers it before GetUndoSupport falls back to the graph.
        supportDecorator_ = LookupExtensions.AddResult<ITable, IUndoManager>(decorator, support);
      }
    }

    private void DecorateWithGraph(IGraph graph)
    {
      ILookupRegistry decorator = LookupExtensions.Get<ILookupRegistry>(this);
      // As with undo support, a table is decorated with a graph only once until DetachGraphLookup
      // removes it.
      if(decorator != null && decorator.HasLookup(typeof(ITable)) && graphDecorator_ == null) {
        graphDecorator_ = LookupExtensions.AddResult<ITable, IGraph>(decorator, graph);
      }
    }

    /// <summary>
    /// Removes the undo support lookup decoration added via <see cref="SetUndoSupport"/>.
    /// </summary>
    public virtual void DetachUndoSupportLookup()
    {
      ILookupRegistry decorator = LookupExtensions.Get<ILookupRegistry>(this);
      if(decorator != null && decorator.HasLookup(typeof(ITable)) && supportDecorator_ != null) {
        decorator.UnregisterLookup(typeof(ITable), supportDecorator_);
        supportDecorator_ = null;
      }
    }

    private void DetachGraphLookup() {
      ILookupRegistry decorator = LookupExtensions.Get<ILookupRegistry>(this);
      if(decorator != null && decorator.HasLookup(typeof(ITable)) && graphDecorator_ != null) {
        decorator.UnregisterLookup(typeof(ITable), graphDecorator_);
        graphDecorator_ = null;
      }
    }

    private static void UndecorateNode(IGraph graph, INode node)
    {
      DefaultTable table = LookupExtensions.Get<ITable>(node) as DefaultTable;
      if (table != null)
      {
        table.DetachUndoSupportLookup();
      }
    }

    private static void UndecorateNodeFromGraph(IGraph graph, INode node) {
      DefaultTable table = LookupExtensions.Get<ITable>(node) as DefaultTable;
      if(table != null) { table.DetachGraphLookup(); }
    }

    /// <summary>
    /// Removes the undo support decoration added via <see cref="InstallUndoSupport"/>.
    /// </summary>
    /// <param name="graph">The graph</param>
    public static void UninstallUndoSupport([NotNull] IGraph graph)
    {
      // The handlers are unhooked before the nodes are undecorated, so no node event can decorate
      // a table again during the loop.
      graph.NodeCreated -= OnNodeForUndoSupport;
      graph.NodeChanged -= OnNodeForUndoSupport;
      foreach(INode node in graph.Nodes) {
        UndecorateNode(graph, node);
      }
      // The static manager is cleared only after all tables of this graph are undecorated. Tables
      // of other graphs keep their decoration.
      undoSupport_ = null;
    }

    /// <summary>
    /// Removes the graph decoration added via <see cref="InstallGraph"/>.
    /// </summary>
    /// <param name="graph">The graph</param>
    public static void UninstallGraph([NotNull] IGraph graph)
    {
      graph.NodeCreated -= OnNodeForGraph;
      graph.NodeChanged -= OnNodeForGraph;
      foreach(INode node in graph.Nodes) {
        UndecorateNodeFromGraph(graph, node);
      }
      owner_ = null;
    }

    private static void OnNodeForUndoSupport(object sender, ItemEventArgs<INode> e)
    {
      DecorateNode(e.Item);
    }

    private static void OnNodeForGraph(object sender, ItemEventArgs<INode> e)
    {
      // This passes the static owner_ and not the sender, so it decorates with the graph from the
      // last InstallGraph call.
      DecorateNode(e.Item, owner_);
    }

    /// <summary>
    /// Sets the size of the specified stripe.
    /// </summary>
    public virtual void SetSize(IStripe stripe, double newSize) {
      // Root stripes are ignored silently here, while Remove and SetParent throw for them.
      if(stripe is IRootStripe) {
        return;
      }
      // Only stripes whose Table is this instance are accepted. Stripes of another table throw
      // before any change.
      if(stripe.Table != this) {
        throw new ArgumentException("Can't set the size of a stripe which "+
                                    "has not been created by this table instance", "stripe");
      }
      // The old value is read before the change, because the undo step stores the value to return
      // to.
      double oldSize = stripe.Size;
      SetStripeSizeHelp(stripe, newSize);
      IUndoManager support = GetUndoSupport();
      if(support != null) {
        support.AddUnit(new SetStripeSizeEdit(this, stripe, oldSize));
      }
    }

    private void SetStripeSizeHelp(IStripe stripe, double size) {
      if(stripe is TableRow) {
        ((TableRow)stripe).SetSize(size);
        // Size and insets bump the structure counter because they change the computed layout.
        // Minimum size and style do not, so the cached layout is not invalidated by them.
        structureCounter.Count++;
      } else if(stripe is TableColumn) {
        ((TableColumn)stripe).SetSize(size);
        structureCounter.Count++;
      } else {
        throw new ArgumentException("Can't set the size of a stripe which has not been created by this table instance", "stripe");
      }
      OnStripeChanged(StripeExtensions.GetParent(stripe), stripe);
    }

    /// <summary>
    /// Sets the minimum size of the specified stripe.
    /// </summary>
    public virtual void SetStripeMinimumSize(IStripe stripe, double minimumSize) {
      if(stripe is IRootStripe) {
        return;
      }
      if(stripe.Table != this) {
        throw new ArgumentException("Can't set the minimum size of a stripe which "+
                                    "has not been created by this table instance", "stripe");
      }
      double oldMinimumSize = stripe.MinimumSize;
      SetStripeMinimumSizeHelp(stripe, minimumSize);
      IUndoManager support = GetUndoSupport();
      if(support != null) {
        support.AddUnit(new SetStripeMinimumSizeEdit(this, stripe, oldMinimumSize));
      }
    }

    private void SetStripeMinimumSizeHelp(IStripe stripe, double size) {
      if(stripe is TableRow) {
        ((TableRow)stripe).SetMinimumSize(size);
      } else if(stripe is TableColumn) {
        ((TableColumn)stripe).SetMinimumSize(size);
      } else {
        throw new ArgumentException("Can't set the minimum size of a stripe which has not been created by this table instance", "stripe");
      }
      OnStripeChanged(StripeExtensions.GetParent(stripe), stripe);
    }

    /// <summary>
    /// Sets the insets of the specified stripe.
    /// </summary>
    public virtual void SetStripeInsets(IStripe stripe, InsetsD insets) {
      if(stripe is IRootStripe) {
        return;
      }
      if(stripe.Table != this) {
        throw new ArgumentException("Can't set the insets of a stripe which "+
                                    "has not been created by this table instance", "stripe");
      }
      InsetsD oldInsets = stripe.Insets;
      SetStripeInsetsHelp(stripe, insets);
      IUndoManager support = GetUndoSupport();
      if(support != null) {
        support.AddUnit(new SetStripeInsetsEdit(this, stripe, oldInsets));
      }
    }

    private void SetStripeInsetsHelp(IStripe stripe, InsetsD insets) {
      if(stripe is TableRow) {
        ((TableRow)stripe).SetInsets(insets);
        structureCounter.Count++;
      } else if(stripe is TableColumn) {
        ((TableColumn)stripe).SetInsets(insets);
        structureCounter.Count++;
      } else {
        throw new ArgumentException("Can't set the insets of a stripe which has not been created by this table instance", "stripe");
      }
      OnStripeChanged(StripeExtensions.GetParent(stripe), stripe);
    }

    /// <summary>
    /// Sets the style of the specified stripe.
    /// </summary>
    public virtual void SetStyle(IStripe stripe, INodeStyle style) {
      if(stripe is IRootStripe) {
        return;
      }
      if(stripe.Table != this) {
        throw new ArgumentException("Can't set the style of a stripe which "+
                                    "has not been created by this table instance", "stripe");
      }
      INodeStyle oldStyle = stripe.Style;
      SetStripeStyleHelp(stripe, style);
      IUndoManager support = GetUndoSupport();
      if(support != null) {
        support.AddUnit(new SetStripeStyleEdit(this, stripe, oldStyle));
      }
    }

    private void SetStripeStyleHelp(IStripe stripe, INodeStyle style) {
      if(stripe is TableRow) {
        ((TableRow)stripe).SetStyle(style);
      } else if(stripe is TableColumn) {
        ((TableColumn)stripe).SetStyle(style);
      } else {
        throw new ArgumentException("Can't set the style of a stripe which has not been created by this table instance", "stripe");
      }
      OnStripeChanged(StripeExtensions.GetParent(stripe), stripe);
    }

    /// <summary>
    /// Fires the <see cref="StripeChanged"/> event.
    /// </summary>
    /// <param name="owner">The owner value for the event.</param>
    /// <param name="stripe">The stripe value for the event.</param>
    protected virtual void OnStripeChanged(IStripe owner, IStripe stripe)
    {
      if(StripeChanged != null)
        StripeChanged(this, new StripeWithOwner(stripe, owner));
    }


    /// <summary>
    /// Fires when a <see cref="IStripe"/> was changed. 
    /// </summary>
    public event SelectionChangedHandler<IStripe> StripeChanged;

    /// <summary>
    /// Moves a given row from one owner to another, at a given index.
    /// </summary>
    public virtual void SetParent(IRow owner, IRow row, int index) {
      if(row is IRootStripe) {
        throw new ArgumentException("Cannot reparent the root item", "row");
      }
      TableRow row1 = row as TableRow;
      if(row1 == null) {
        throw new ArgumentException("Cannot reparent a row which has not been created by a table instance", "row");
      }
      IUndoManager support = GetUndoSupport();
      IRow parent = row.Owner;
      // A row without an owner is not attached anywhere. The call is then treated as an insertion
      // and recorded as a creation step, not as a move.
      if(parent == null) {
        InsertRow(owner, row, index);
        if(support != null) {
          support.AddUnit(new CreateStripeEdit(this, row, owner, index));
        }
        return;
      }
      int oldIndex = StripeExtensions.GetIndex(row);
      // Moving to the same owner and index is a no-op, and it fires no event and records no step.
      if(parent == owner && index == oldIndex) {
        // nothing happens
        return;
      }
      // The row is detached before it is inserted under the new owner, so the target index counts
      // positions after the removal. When moving within the same owner, the index refers to the
      // list without the row.
      DetachFromParent(row1);
      ReparentStripe(row1, owner, index);
      // The changed event reports the previous owner, not the new one.
      OnStripeChanged(parent, row);
      if(support != null) {
        support.AddUnit(new ReparentStripeEdit(this, row, parent, oldIndex, owner, index));
      }
    }

    private void ReparentStripe(TableRow childRow, IRow parentRow, int index)
    {
      if(parentRow == rowRootItem)
      {
        Register(childRow, index);
        changeCounter.Count++;
        return;
      }
      TableRow newRow = parentRow as TableRow;
      if(newRow == null)
      {
        throw new ArgumentException(
            "Cannot reparent a row which has not been created by a table instance", "row");
      }
      newRow.InsertChild(childRow, index);
      changeCounter.Count++;
    }

    /// <summary>
    /// The row's own table does the detaching, which may be a different DefaultTable than this one.
    /// The fallbacks apply only when the row's table is not a DefaultTable.
    /// </summary>
    private static void DetachFromParent(TableRow row) {
      DefaultTable table = row.Table as DefaultTable;
      if(table != null) {
        table.DetachRowFromItsParentItem(row);
        return;
      }

      // If the owner is not a IRow, the fallback asks the table to remove the row, and Remove
      // moves the row's children up to its parent.
      TableRow parentRow = row.Owner as TableRow;
      if(parentRow != null) {
        parentRow.RemoveChild(row);
        return;
      }
      if(row.Table != null) {
        row.Table.Remove(row);
      }
    }

    private void DetachRowFromItsParentItem(TableRow row)
    {
      IRow parentRow = row.Owner;
      // Detaching from the root unregisters the row and clears its owner. Detaching from a nested
      // parent only calls RemoveChild on that parent.
      if(parentRow == rowRootItem)
      {
        Unregister(row);
        changeCounter.Count++;
      }
      else
      {
        TableRow newRow = parentRow as TableRow;
        if(newRow != null)
        {
          newRow.RemoveChild(row);
          changeCounter.Count++;
        }
      }
    }

    /// <summary>
    /// Moves a given column from one owner to another, at a given index.
    /// </summary>
    public virtual void SetParent(IColumn owner, IColumn column, int index) {
      if(column is IRootStripe) {
        throw new ArgumentException("Cannot reparent the root item", "column");
      }
      TableColumn column1 = column as TableColumn;
      if(column1 == null) {
        throw new ArgumentException("Cannot reparent a column which has not been created by a table instance", "column");
      }
      IUndoManager support = GetUndoSupport();
      IColumn parent = column.Owner;
      // A column without an owner is inserted, and the step is recorded as a creation.
      if(parent == null) {
        InsertColumn(owner, column, index);
        if(support != null) {
          support.AddUnit(new CreateStripeEdit(this, column, owner, index));
        }
        return;
      }
      int oldIndex = StripeExtensions.GetIndex(column);
      if(parent == owner && index == oldIndex) {
        return; // nothing happens
      }
      // The column is detached before it is inserted under the new owner, so the target index
      // counts positions after the removal.
      DetachFromParent(column1);
      ReparentStripe(column1, owner, index);
      OnStripeChanged(parent, column);
      if(support != null) {
        support.AddUnit(new ReparentStripeEdit(this, column, parent, oldIndex, owner, index));
      }
    }

    private void ReparentStripe(TableColumn childColumn, IColumn parentColumn, int index) {
      if(parentColumn == columnRootItem) {
        Register(childColumn, index);
        changeCounter.Count++;
        return;
      }
      TableColumn newColumn = parentColumn as TableColumn;

      if(newColumn == null) {
        throw new ArgumentException("Cannot reparent a column which has not been created by a table instance", "column");
      }
      newColumn.InsertChild(childColumn, index);
      changeCounter.Count++;
    }

    /// <summary>
    /// Like the row variant, this detaches through the column's own table when that table is a
    /// DefaultTable.
    /// </summary>
    private static void DetachFromParent(TableColumn column) {
      DefaultTable table = column.Table as DefaultTable;
      if(table != null) {
        table.DetachColumnFromItsParentItem(column);
        return;
      }
      TableColumn parentColumn = column.Owner as TableColumn;
      if(parentColumn != null) {
        parentColumn.RemoveChild(column);
        return;
      }
      if(column.Table != null) {
        column.Table.Remove(column);
      }
    }

    private void DetachColumnFromItsParentItem(TableColumn column) {
      IColumn parentColumn = column.Owner;
      if(parentColumn == columnRootItem) {
        Unregister(column);
        changeCounter.Count++;
      } else {
        TableColumn newColumn = parentColumn as TableColumn;
        if(newColumn != null) {
          newColumn.RemoveChild(column);
          changeCounter.Count++;
        }
      }
    }

    /// <summary>
    /// Adds a <see cref="ILabel"/> to the specified <paramref name="item"/>.
    /// </summary>
    /// <param name="item">The stripe to add the new label for.</param>
    /// <param name="labelModelParameter">The label model parameter that marks the layout of the new label.</param>
    /// <param name="style">The label's style.</param>
    /// <param name="text">The label's text.</param>
    /// <param name="preferredSize">The label's preferred size.</param>
    /// <param name="tag">The user tag for the new label.</param>
    /// <returns>A new <see cref="ILabel"/> instance.</returns>
    [NotNull]
    public virtual ILabel AddLabel([NotNull] IStripe item,
                                       [NotNull] ILabelModelParameter labelModelParameter,
                                       [NotNull] ILabelStyle style, [NotNull] string text,
                                       SizeD preferredSize, object tag)
    {
      if(item is IRootStripe) {
        throw new ArgumentException("Cannot add a label to the root item", "item");
      }
      ILabel label = AddLabelImpl(item, labelModelParameter, style, text, preferredSize, tag);
      IUndoManager support = GetUndoSupport();
      if(support != null) {
        support.AddUnit(new AddLabelEdit(this, item, label));
      }
      return label;
    }

    private ILabel AddLabelImpl([NotNull] IStripe stripe, [NotNull] ILabelModelParameter labelModelParameter,
                                [NotNull] ILabelStyle style, [NotNull] string text,
                                SizeD preferredSize, object tag)
    {
      // GetRequired is used, so a stripe without label support fails here instead of silently
      // adding nothing.
      IStripeLabelSupport context = LookupExtensions.GetRequired<IStripeLabelSupport>(stripe);
      ILabel result = context.AddLabel(labelModelParameter, style, text, preferredSize, tag);
      OnLabelAdded(result);
      return result;
    }

    private void AddLabel(IStripe owner, ILabel label)
    {
      IStripeLabelSupport context = LookupExtensions.GetRequired<IStripeLabelSupport>(owner);
      context.AddLabel(label);
      OnLabelAdded(label);
    }

    /// <summary>
    /// Sets the <paramref name="text"/> for the specified <paramref name="label"/>.
    /// </summary>
    /// <param name="label">The label to set the text for.</param>
    /// <param name="text">The new text for the label.</param>
    public virtual void SetLabelText([NotNull] ILabel label, [NotNull] string text)
    {
      // An unchanged value returns early, so no event fires and no empty undo step is recorded.
      // The same check guards the preferred size, model parameter and style setters.
      if(text == label.Text) { return; }

      // the label's owner must be a stripe that was created by this table.
      IStripe stripe = label.Owner as IStripe;

      // A label whose owner is not a stripe of this table throws InvalidOperationException, not
      // ArgumentException.
      if(stripe == null || stripe.Table != this) {
        throw new InvalidOperationException("Cannot set the text of a label that is not bound to this table instance.");
      }
      string oldText = label.Text;
      SetLabelTextImpl(stripe, label, text);
      IUndoManager support = GetUndoSupport();
      if(support!=null) {
        support.AddUnit(new SetLabelTextEdit(this, stripe, label, oldText));
      }
      // The preferred size is adjusted after the text change is recorded, and only if the defaults
      // for the owner's kind allow it.
      AdjustPreferredSize(label);
    }

    private void SetLabelTextImpl(IStripe owner, ILabel label, string text)
    {
      IStripeLabelSupport context = LookupExtensions.GetRequired<IStripeLabelSupport>(owner);
      context.SetText(label, text);
      OnLabelChanged(label);
    }

    private void AdjustPreferredSize(ILabel label)
    {
      if(GetLabelDefaults(label).AutoAdjustPreferredSize) {
        TableExtensions.ApplyPreferredLabelSize(this, label);
      }
    }

    private ILabelDefaults GetLabelDefaults(ILabel label)
    {
      // Labels on columns use the column defaults. Every other owner falls back to the row
      // defaults.
      if(label.Owner is IColumn) {
        return ColumnDefaults.Labels;
      }
      return RowDefaults.Labels;
    }

    /// <summary>
    /// Removes the specified <paramref name="label"/> from its stripe.
    /// </summary>
    /// <param name="label">The label to remove.</param>
    public virtual void Remove([NotNull] ILabel label) {
      IStripe owner = label.Owner as IStripe;
      if(owner == null || owner.Table != this) {
        throw new InvalidOperationException("Cannot remove a label that is not bound to this table instance.");
      }
      RemoveLabelImpl(owner, label);
      IUndoManager support = GetUndoSupport();
      if(support != null) {
        support.AddUnit(new RemoveLabelEdit(this, owner, label));
      }
    }

    private void RemoveLabelImpl(IStripe owner, ILabel label)
    {
      IStripeLabelSupport context = LookupExtensions.GetRequired<IStripeLabelSupport>(owner);
      context.RemoveLabel(label);
      OnLabelRemoved(owner, label);
    }

    /// <summary>
    /// Sets the <paramref name="preferredSize"/> for the specified <paramref name="label"/>.
    /// </summary>
    /// <param name="label">The label to set the preferred size for.</param>
    /// <param name="preferredSize">The new preferred size for the label.</param>
    public virtual void SetLabelPreferredSize([NotNull] ILabel label, SizeD preferredSize)
    {
      if(preferredSize == label.PreferredSize) { return; }

      // the label's owner must be a stripe that was created by this table.
      IStripe stripe = label.Owner as IStripe;

      if(stripe == null || stripe.Table != this) {
        throw new InvalidOperationException(
            "Cannot set the preferred size of a label that is not bound to this table instance.");
      }
      SizeD oldPreferredSize = label.PreferredSize;
      SetLabelPreferredSizeImpl(stripe, label, preferredSize);
      IUndoManager support = GetUndoSupport();
      if(support != null) {
        support.AddUnit(new SetLabelPreferredSizeEdit(this, stripe, label, oldPreferredSize));
      }
    }

    private void SetLabelPreferredSizeImpl(IStripe stripe,
                                   ILabel label, SizeD preferredSize)
    {
      IStripeLabelSupport context = LookupExtensions.GetRequired<IStripeLabelSupport>(stripe);
      context.SetPreferredSize(label, preferredSize);
      OnLabelChanged(label);
    }

    /// <summary>
    /// Sets the <paramref name="parameter"/> for the specified <paramref name="label"/>.
    /// </summary>
    /// <param name="label">The label to set the model parameter for.</param>
    /// <param name="parameter">The new model parameter for the label.</param>
    public virtual void SetLabelModelParameter([NotNull] ILabel label, 
                                               [NotNull] ILabelModelParameter parameter)
    {
      if(parameter == label.LabelModelParameter) { return; }

      // the label's owner must be a stripe that was created by this table.
      IStripe stripe = label.Owner as IStripe;

      if(stripe == null || stripe.Table != this) {
        throw new InvalidOperationException(
            "Cannot set the model parameter of a label that is not bound to this table instance.");
      }
      ILabelModelParameter oldParameter = label.LabelModelParameter;
      SetLabelModelParameterImpl(stripe, label, parameter);
      IUndoManager support = GetUndoSupport();
      if(support != null) {
        support.AddUnit(new SetLabelModelParameterEdit(this, stripe, label, oldParameter));
      }
    }

    private void SetLabelModelParameterImpl(IStripe stripe,
                                    ILabel label, ILabelModelParameter modelParameter)
    {
      IStripeLabelSupport context = LookupExtensions.GetRequired<IStripeLabelSupport>(stripe);
      context.SetLabelModelParameter(label, modelParameter);
      OnLabelChanged(label);
    }

    /// <summary>
    /// Sets the <paramref name="style"/> for the specified <paramref name="label"/>.
    /// </summary>
    /// <param name="label">The label to set the style for.</param>
    /// <param name="style">The new style for the label.</param>
    public virtual void SetStyle([NotNull] ILabel label, [NotNull] ILabelStyle style)
    {
      if(style == label.Style) { return; }

      // the label's owner must be a stripe that was created by this table.
      IStripe owner = label.Owner as IStripe;

      if(owner == null || owner.Table != this) {
        throw new InvalidOperationException("Cannot set the style of a label that is not bound to this table instance.");
      }
      ILabelStyle oldStyle = label.Style;
      SetLabelStyleImpl(owner, label, style);
      IUndoManager support = GetUndoSupport();
      if(support != null) {
        support.AddUnit(new SetLabelStyleEdit(this, owner, label, oldStyle));
      }
      AdjustPreferredSize(label);
    }

    private void SetLabelStyleImpl(IStripe stripe,
                                   ILabel label, ILabelStyle style)
    {
      IStripeLabelSupport context = LookupExtensions.GetRequired<IStripeLabelSupport>(stripe);
      context.SetStyle(label, style);
      OnLabelChanged(label);
    }

    /// <summary>
    /// Fires the <see cref="LabelAdded"/> event.
    /// </summary>
    /// <param name="label">The label that has been added.</param>
    protected virtual void OnLabelAdded(ILabel label)
    {
      if(LabelAdded != null)
        LabelAdded(this, new ItemEventArgs<ILabel>(label));
    }

    /// <summary>
    /// Fires the <see cref="LabelChanged"/> event.
    /// </summary>
    /// <param name="label">The label that has changed.</param>
    protected virtual void OnLabelChanged(ILabel label) { 
      if(LabelChanged != null)
        LabelChanged(this, new LabelWithOwner(label, label.Owner));
    }

    /// <summary>
    /// Fires the <see cref="LabelRemoved"/> event.
    /// </summary>
    /// <param name="owner">The owner value for the event.</param>
    /// <param name="label">The label being removed.</param>
    protected virtual void OnLabelRemoved(ILabelOwner owner, ILabel label) {
      if(LabelRemoved != null)
        LabelRemoved(this, new LabelWithOwner(label, owner));
    }

    /// <summary>
    /// Fires when a <see cref="ILabel"/> was added. 
    /// </summary>
    public event SelectionChangedHandler<ILabel> LabelAdded;

    /// <summary>
    /// Fires when a <see cref="ILabel"/> was removed. 
    /// </summary>
    public event SelectionChangedHandler<ILabel> LabelRemoved;

    /// <summary>
    /// Fires when a <see cref="ILabel"/> was changed. 
    /// </summary>
    public event SelectionChangedHandler<ILabel> LabelChanged;

    /// <summary>
    /// Gets or sets the default configuration for new rows.
    /// </summary>
    /// <value>The default that is used when creating a new row.</value>
    public IGroupNodeDefaults RowDefaults
    {
      // The defaults are created lazily on first read. The setter rejects null, so a read never
      // returns null unless CreateRowDefaults does.
      get { return defaultRowDefinition ?? (defaultRowDefinition = CreateRowDefaults()); }
      set {
        if(value != null) {
          defaultRowDefinition = value;
        } else {
          throw new ArgumentNullException();
        }
      }
    }

    /// <summary>
    /// Creates the default configuration for new rows.
    /// </summary>
    /// <returns>The default informations that are used when creating a new row.</returns>
    [NotNull]
    protected virtual IGroupNodeDefaults CreateRowDefaults()
    {
      return new StripeDefaults(CreateRowStyle(), CreateRowLabelDefaults(),
                                CreateRowInsets());
    }

    /// <summary>
    /// Creates the default Insets for new rows.
    /// </summary>
    /// <returns>The Insets to use when creating a new row.</returns>
    [NotNull]
    protected virtual InsetsD CreateRowInsets()
    {
      // New rows get a 30-unit inset on the left for their header. New columns get a 30-unit inset
      // on the top.
      return new InsetsD(30, 0, 0, 0);
    }

    /// <summary>
    /// Creates the default label configuration for new rows.
    /// </summary>
    /// <returns>The default label configuration that is used when creating a new row.</returns>
    [NotNull]
    protected virtual ILabelDefaults CreateRowLabelDefaults() {
      return new LabelDefaults(CreateRowLabelStyle(),
                                 CreateRowLabelModel());
    }

    /// <summary>
    /// Creates the default style for new rows.
    /// </summary>
    /// <returns>The default style that is used when creating a new row.</returns>
    [NotNull]
    protected virtual INodeStyle CreateRowStyle()
    {
      return ServiceRegistry.GetInstance().GetStripeStyleFactory().Invoke(null, System.Windows.Media.Brushes.Transparent);
    }

    /// <summary>
    /// Creates the default label style for new rows.
    /// </summary>
    /// <returns>The default label style that is used when creating a new row.</returns>
    [NotNull]
    protected virtual ILabelStyle CreateRowLabelStyle()
    {
      return ServiceRegistry.GetInstance().GetLabelStyleFactory().Invoke();
    }

    /// <summary>
    /// Creates the default label model parameter for new rows.
    /// </summary>
    /// <returns>The default label model parameter of the label defaults that is used when creating a new row.</returns>
    [NotNull]
    protected virtual ILabelModelParameter CreateRowLabelModel() {
      return StretchStripeLabelModel.West;
    }

    /// <summary>
    /// Gets or sets the default configuration for new columns.
    /// </summary>
    /// <value>The default that is used when creating a new column.</value>
    public IGroupNodeDefaults ColumnDefaults
    {
      get { return defaultColumnDefinition ?? (defaultColumnDefinition = CreateColumnDefaults()); }
      set {
        if(value != null) {
          defaultColumnDefinition = value;
        } else {
          throw new ArgumentNullException();
        }
      }
    }

    /// <summary>
    /// Creates the default configuration for new columns.
    /// </summary>
    /// <returns>The default informations that are used when creating a new column.</returns>
    [NotNull]
    protected virtual IGroupNodeDefaults CreateColumnDefaults()
    {
      return new StripeDefaults(CreateColumnStyle(), CreateColumnLabelDefaults(),
                                CreateColumnInsets());
    }

    /// <summary>
    /// Creates the default Insets for new columns.
    /// </summary>
    /// <returns>The Insets to use when creating a new column.</returns>
    [NotNull]
    protected virtual InsetsD CreateColumnInsets() {
      return new InsetsD(0, 30, 0, 0);
    }

    /// <summary>
    /// Creates the default label configuration for new columns.
    /// </summary>
    /// <returns>The default label configuration that is used when creating a new column.</returns>
    [NotNull]
    protected virtual ILabelDefaults CreateColumnLabelDefaults() {
      return new LabelDefaults(CreateColumnLabelStyle(),
                                 CreateColumnLabelModel());
    }

    /// <summary>
    /// Creates the default style for new columns.
    /// </summary>
    /// <returns>The default style that is used when creating a new column.</returns>
    [NotNull]
    protected virtual INodeStyle CreateColumnStyle() {
      return ServiceRegistry.GetInstance().GetStripeStyleFactory().Invoke(null, System.Windows.Media.Brushes.Transparent);
    }

    /// <summary>
    /// Creates the default label style for new columns.
    /// </summary>
    /// <returns>The default label style that is used when creating a new column.</returns>
    [NotNull]
    protected virtual ILabelStyle CreateColumnLabelStyle() {
      return ServiceRegistry.GetInstance().GetLabelStyleFactory().Invoke();
    }

    /// <summary>
    /// Creates the default label model parameter for new columns.
    /// </summary>
    /// <returns>The default label model parameter of the label defaults that is used when creating a new column.</returns>
    [NotNull]
    protected virtual ILabelModelParameter CreateColumnLabelModel() {
      return StretchStripeLabelModel.North;
    }

    /// <summary>
    /// Creates a clone of this instance.
    /// </summary>
    public object Clone()
    {
      // The defaults are assigned through the setters, which throw if CloneRowColumnDefaults
      // returns null. The base implementation shares the same defaults instance with the clone.
      DefaultTable clone = new DefaultTable {
        ColumnDefaults = CloneRowColumnDefaults(ColumnDefaults),
        RowDefaults = CloneRowColumnDefaults(RowDefaults),
        Insets = Insets,
        RelativeLocation = RelativeLocation
      };
      // Rows and columns are appended without events or undo steps, and they keep their order.
      foreach(IRow row in Rows) {
        clone.AppendRow((TableRow)CloneRow(row));
      }
      foreach(IColumn column in Columns) {
        clone.AppendColumn((TableColumn)CloneColumn(column));
      }
      return clone;
    }

    /// <summary>
    /// Step in the method <see cref="Clone"/>. Takes an original 
    /// defaults instance and returns the instance for the clone.
    /// This implementation returns the original instance.
    /// </summary>
    /// <param name="originalDefaults">The original definition</param>
    /// <returns>The definition to use for the clone</returns>
    protected virtual IGroupNodeDefaults CloneRowColumnDefaults(IGroupNodeDefaults originalDefaults) {
      return originalDefaults;
    }

    /// <summary>
    /// Step in the method <see cref="Clone"/>. Takes an original row and
    /// returns a cloned instance of the row if it is cloneable, otherwise the original row.
    /// </summary>
    /// <param name="row">The original row.</param>
    /// <returns>The cloned row.</returns>
    protected virtual IRow CloneRow(IRow row)
    {
      // Stripes that cannot be cloned are returned as they are, not copied.
      if(!(row is ICloneable)) {
        return row;
      }
      return (IRow)((ICloneable)row).Clone();
    }

    /// <summary>
    /// Step in the method <see cref="Clone"/>. Takes an original column and
    /// returns a cloned instance of the column if it is cloneable, otherwise the original column.
    /// </summary>
    /// <param name="column">The original column.</param>
    /// <returns>The cloned column.</returns>
    protected virtual IColumn CloneColumn(IColumn column)
    {
      if(!(column is ICloneable)) {
        return column;
      }
      return (IColumn)((ICloneable)column).Clone();
    }

    /// <summary>
    /// Gets the dummy row for the root of the row hierarchy of this instance.
    /// </summary>
    public IRow RootRow
    {
      get { return rowRootItem; }
    }

    /// <summary>
    /// Gets the dummy column for the root of the column hierarchy of this instance.
    /// </summary>
    public IColumn RootColumn
    {
      get { return columnRootItem; }
    }

    internal void AppendRow(TableRow row)
    {
      // Appending does not raise StripeCreated and records no undo step. It is used only while
      // building a table, as in Clone.
      row.SetOwner(rowRootItem);
      rows.Add(row);
      changeCounter.Count++;
    }

    private void Register(TableRow row, int index)
    {
      row.SetOwner(rowRootItem);
      // The index must lie between 0 and the current count. Any other value makes List.Insert
      // throw ArgumentOutOfRangeException before anything else changes.
      rows.Insert(index, row);
      changeCounter.Count++;
    }

    private void Unregister(TableRow row)
    {
      // Clearing the owner is what makes SetParent later treat the row as detached and insert it
      // as new.
      row.SetOwner(null);
      rows.Remove(row);
      changeCounter.Count++;
    }

    internal void AppendColumn(TableColumn column)
    {
      column.SetOwner(columnRootItem);
      columns.Add(column);
      changeCounter.Count++;
    }

    private void Register(TableColumn column, int index)
    {
      column.SetOwner(columnRootItem);
      columns.Insert(index, column);
      changeCounter.Count++;
    }

    private void Unregister(TableColumn column)
    {
      // Clearing the owner marks the column as detached for SetParent.
      column.SetOwner(null);
      columns.Remove(column);
      changeCounter.Count++;
    }

    #region Inner type declarations

    private class TableLookup : IChainedLookup
    {
      private readonly DefaultTable table;

      public TableLookup(DefaultTable table)
      {
        this.table = table;
      }

      /// <summary>
      /// The next link is ignored, so this lookup ends the chain.
      /// </summary>
      public void SetNext(zaldaNia.Support.ITypeLookup next)
      {
      }

      public object Lookup(object item, Type type)
      {
        // The counters are handed out by instance, so callers can watch the same values that
        // UpdateLayouts compares against.
        if(type == typeof(ChangeCounter)) {
          return table.changeCounter;
        }
        if(type == typeof(StructureCounter)) {
          return table.structureCounter;
        }
        if(type == typeof(IBoundsProvider)) {
          // Each lookup wraps the current Layout, and reading Layout brings the size up to date
          // first.
          return new RectBounds(table.Layout);
        }
        if(type == typeof(ILookupRegistry)) {
          return table.registry;
        }
        // Any other type yields the empty lookup's answer and is never passed further down the
        // chain.
        return Lookups.Empty.Lookup(type);
      }
    }

    private class StripeLookupDelegate : LookupLinkBase
    {
      private readonly LookupChain stripeChain;

      public StripeLookupDelegate(LookupChain stripeChain)
      {
        this.stripeChain = stripeChain;
      }

      public override object Lookup(object item, Type type)
      {
        if(item is IStripe) {
          return stripeChain.Lookup(item, type);
        }
        return base.Lookup(item, type);
      }
    }

    private class DecorationRegistry : ILookupRegistry
    {
      private readonly DefaultTable table;

      public DecorationRegistry(DefaultTable table)
      {
        this.table = table;
      }

      public bool HasLookup(Type t)
      {
        // Only these four types can be decorated. RegisterLookup throws for any other type, while
        // UnregisterLookup ignores it.
        return t == typeof(IRow) || t == typeof(IColumn) || t == typeof(ITable) || t == typeof(IStripe);
      }

      public void RegisterLookup(Type t, IChainedLookup lookup)
      {
        if(t == typeof(IRow)) {
          table.rowLookupChain.Add(lookup);
        } else if(t == typeof(IColumn)) {
          table.columnLookupChain.Add(lookup);
        } else if(t == typeof(IStripe)) {
          table.stripeLookupChain.Add(lookup);
        } else if(t == typeof(ITable)) {
          table.tableLookupChain.Add(lookup);
        } else {
          throw new ArgumentException("Cannot decorate type " + t);
        }
      }

      public void UnregisterLookup(Type t, IChainedLookup lookup)
      {
        if(t == typeof(IRow)) {
          table.rowLookupChain.Remove(lookup);
        } else if(t == typeof(IColumn)) {
          table.columnLookupChain.Remove(lookup);
        } else if(t == typeof(IStripe)) {
          table.stripeLookupChain.Remove(lookup);
        } else if(t == typeof(ITable)) {
          table.tableLookupChain.Remove(lookup);
        }
      }
    }

    private class ProviderLookup : IChainedLookup
    {
      private zaldaNia.Support.ITypeLookup next;

      public object Lookup(object item, Type type)
      {
        // An item that provides its own lookup always answers, even with null, and the later links
        // in the chain are not consulted.
        ITypeLookup provider = item as ITypeLookup;
        if(provider != null) {
          return provider.Lookup(type);
        }
        if(next != null) {
          return next.Lookup(item, type);
        }
        return null;
      }

      public void SetNext(zaldaNia.Support.ITypeLookup next)
      {
        this.next = next;
      }
    }

    private class CreateStripeEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly IStripe owner;
      private readonly int index;

      public CreateStripeEdit(DefaultTable table, IStripe stripe, IStripe owner, int index)
          : base(ResourceStrings.GetString("CreateStripe.UndoName"), ResourceStrings.GetString("CreateStripe.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.owner = owner;
        this.index = index;
      }

      /// <summary>
      /// Undoing a creation removes the stripe, and redoing inserts the same instance again at the
      /// recorded owner and index. If the stripe has been removed directly in the meantime, the
      /// reinsert still uses the old index.
      /// </summary>
      protected override void UndoCore() {
        table.RemoveStripe(stripe);
      }

      protected override void RedoCore() {
        table.InsertStripe(owner, stripe, index);
      }
    }

    private class RemoveStripeEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly IStripe owner;
      private readonly int index;

      public RemoveStripeEdit(DefaultTable table, IStripe stripe, IStripe owner, int index)
          : base(ResourceStrings.GetString("RemoveStripe.UndoName"), ResourceStrings.GetString("RemoveStripe.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.owner = owner;
        this.index = index;
      }

      /// <summary>
      /// This mirrors CreateStripeEdit with undo and redo swapped.
      /// </summary>
      protected override void RedoCore() {
        table.RemoveStripe(stripe);
      }

      protected override void UndoCore() {
        table.InsertStripe(owner, stripe, index);
      }
    }

    private class SetStripeSizeEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly double size;
      private double otherSize;

      public SetStripeSizeEdit(DefaultTable table, IStripe stripe, double size)
          : base(ResourceStrings.GetString("SetStripeSize.UndoName"), ResourceStrings.GetString("SetStripeSize.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.size = size;
      }

      protected override void UndoCore() {
        // The current size is read just before the old one is restored, so Redo reapplies exactly
        // the value that Undo replaced. Redo therefore depends on Undo running first.
        otherSize = stripe.Size;
        if(table != null)
          table.SetStripeSizeHelp(stripe, size);
      }

      protected override void RedoCore() {
        if(table != null)
          table.SetStripeSizeHelp(stripe, otherSize);
      }
    }

    private class SetStripeMinimumSizeEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly double minimumSize;
      private double otherMinimumSize;

      public SetStripeMinimumSizeEdit(DefaultTable table, IStripe stripe, double minimumSize)
          : base(ResourceStrings.GetString("SetStripeMinimumSize.UndoName"), ResourceStrings.GetString("SetStripeMinimumSize.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.minimumSize = minimumSize;
      }

      protected override void UndoCore() {
        // The value current at undo time is stored for Redo. Before the first Undo,
        // otherMinimumSize holds the default 0.
        otherMinimumSize = stripe.MinimumSize;
        if(table != null)
          table.SetStripeMinimumSizeHelp(stripe, minimumSize);
      }

      protected override void RedoCore() {
        if(table != null)
          table.SetStripeMinimumSizeHelp(stripe, otherMinimumSize);
      }
    }

    private class SetStripeInsetsEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly InsetsD insets;
      private InsetsD otherInsets;

      public SetStripeInsetsEdit(DefaultTable table, IStripe stripe, InsetsD insets)
          : base(ResourceStrings.GetString("SetStripeInsets.UndoName"), ResourceStrings.GetString("SetStripeInsets.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.insets = insets;
      }

      protected override void UndoCore() {
        // Redo reuses the insets captured here during Undo.
        otherInsets = stripe.Insets;
        if(table != null)
          table.SetStripeInsetsHelp(stripe, insets);
      }

      protected override void RedoCore() {
        if(table != null)
          table.SetStripeInsetsHelp(stripe, otherInsets);
      }
    }

    private class SetStripeStyleEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly INodeStyle style;
      private INodeStyle otherStyle;

      public SetStripeStyleEdit(DefaultTable table, IStripe stripe, INodeStyle style)
          : base(ResourceStrings.GetString("SetStripeStyle.UndoName"), ResourceStrings.GetString("SetStripeStyle.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.style = style;
      }

      protected override void UndoCore() {
        // Redo reuses the style captured here during Undo.
        otherStyle = stripe.Style;
        if(table != null)
          table.SetStripeStyleHelp(stripe, style);
      }

      protected override void RedoCore() {
        if(table != null)
          table.SetStripeStyleHelp(stripe, otherStyle);
      }
    }

    private class ReparentStripeEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly IStripe oldOwner;
      private readonly int oldIndex;
      private readonly IStripe newOwner;
      private readonly int newIndex;

      public ReparentStripeEdit(DefaultTable table, IStripe stripe, IStripe oldOwner, int oldIndex,
                                IStripe newOwner, int newIndex)
          : base(ResourceStrings.GetString("ReparentStripe.UndoName"), ResourceStrings.GetString("ReparentStripe.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.oldOwner = oldOwner;
        this.oldIndex = oldIndex;
        this.newOwner = newOwner;
        this.newIndex = newIndex;
      }

      protected override void UndoCore() {
        // Undo detaches the stripe from wherever it is now and reinserts it under the old owner at
        // the old index. Redo does the same with the new owner and index. Neither fires the
        // created or removed events, only the changed event.
        if(stripe is TableColumn) {
          TableColumn column = (TableColumn)stripe;
          DetachFromParent(column);
          table.ReparentStripe(column, (IColumn)oldOwner, oldIndex);
          table.OnStripeChanged(oldOwner, column);
        } else if(stripe is TableRow) {
          TableRow row = (TableRow)stripe;
          DetachFromParent(row);
          table.ReparentStripe(row, (IRow)oldOwner, oldIndex);
          table.OnStripeChanged(oldOwner, row);
        }
      }

      protected override void RedoCore() {
        if(stripe is TableColumn) {
          TableColumn column = (TableColumn)stripe;
          DetachFromParent(column);
          table.ReparentStripe(column, (IColumn)newOwner, newIndex);
          table.OnStripeChanged(newOwner, column);
        } else if(stripe is TableRow) {
          TableRow row = (TableRow)stripe;
          DetachFromParent(row);
          table.ReparentStripe(row, (IRow)newOwner, newIndex);
          table.OnStripeChanged(newOwner, row);
        }
      }
    }

    private class AddLabelEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly ILabel label;

      public AddLabelEdit(DefaultTable table, IStripe stripe,
                          ILabel label)
          : base(ResourceStrings.GetString("AddLabel.UndoName"), ResourceStrings.GetString("AddLabel.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.label = label;
      }

      /// <summary>
      /// Undo and redo work on the same label instance, so references to that label held elsewhere
      /// stay valid.
      /// </summary>
      protected override void UndoCore() {
        if(table != null) {
          table.RemoveLabelImpl(stripe, label);
        }
      }

      protected override void RedoCore() {
        if(table != null) {
          table.AddLabel(stripe, label);
        }
      }
    }

    private class SetLabelTextEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly ILabel label;
      private readonly string text;
      private string otherText;

      public SetLabelTextEdit(DefaultTable table,
                              IStripe stripe,
                              ILabel label,
                              string text)
          : base(ResourceStrings.GetString("SetLabelText.UndoName"), ResourceStrings.GetString("SetLabelText.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.label = label;
        this.text = text;
      }

      protected override void UndoCore() {
        // The text current at undo time is stored so that Redo can put it back.
        otherText = label.Text;
        if(table != null)
          table.SetLabelTextImpl(stripe, label, text);
      }

      protected override void RedoCore() {
        if(table != null)
          table.SetLabelTextImpl(stripe, label, otherText);
      }
    }

    private class RemoveLabelEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly ILabel label;

      public RemoveLabelEdit(DefaultTable table, IStripe stripe,
                             ILabel label)
          : base(ResourceStrings.GetString("RemoveLabel.UndoName"), ResourceStrings.GetString("RemoveLabel.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.label = label;
      }

      protected override void UndoCore() {
        if(table != null) {
          table.AddLabel(stripe, label);
        }
      }

      protected override void RedoCore() {
        if(table != null) {
          table.RemoveLabelImpl(stripe, label);
        }
      }
    }

    private class SetLabelPreferredSizeEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly ILabel label;
      private readonly SizeD preferredSize;
      private SizeD otherPreferredSize;

      public SetLabelPreferredSizeEdit(DefaultTable table,
                                       IStripe stripe,
                                       ILabel label,
                                       SizeD preferredSize)
          : base(ResourceStrings.GetString("SetPreferredLabelSize.UndoName"), ResourceStrings.GetString("SetPreferredLabelSize.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.label = label;
        this.preferredSize = preferredSize;
      }

      protected override void UndoCore() {
        // The size current at undo time is stored so that Redo can put it back.
        otherPreferredSize = label.PreferredSize;
        if(table != null)
          table.SetLabelPreferredSizeImpl(stripe, label, preferredSize);
      }

      protected override void RedoCore() {
        if(table != null)
          table.SetLabelPreferredSizeImpl(stripe, label, otherPreferredSize);
      }
    }

    private class SetLabelModelParameterEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly ILabel label;
      private readonly ILabelModelParameter parameter;
      private ILabelModelParameter otherParameter;

      public SetLabelModelParameterEdit(DefaultTable table,
                                        IStripe stripe,
                                        ILabel label,
                                        ILabelModelParameter parameter)
          : base(ResourceStrings.GetString("SetLabelModelParameter.UndoName"), ResourceStrings.GetString("SetLabelModelParameter.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.label = label;
        this.parameter = parameter;
      }

      protected override void UndoCore() {
        // The parameter current at undo time is stored so that Redo can put it back.
        otherParameter = label.LabelModelParameter;
        if(table != null)
          table.SetLabelModelParameterImpl(stripe, label, parameter);
      }

      protected override void RedoCore() {
        if(table != null)
          table.SetLabelModelParameterImpl(stripe, label, otherParameter);
      }
    }

    private class SetLabelStyleEdit : UndoUnitBase {
      private readonly DefaultTable table;
      private readonly IStripe stripe;
      private readonly ILabel label;
      private readonly ILabelStyle labelStyle;
      private ILabelStyle otherLabelStyle;

      public SetLabelStyleEdit(DefaultTable table, IStripe stripe,
                               ILabel label, ILabelStyle labelStyle)
          : base(ResourceStrings.GetString("SetLabelStyle.UndoName"), ResourceStrings.GetString("SetLabelStyle.RedoName")) {
        this.table = table;
        this.stripe = stripe;
        this.label = label;
        this.labelStyle = labelStyle;
      }

      protected override void UndoCore() {
        // The style current at undo time is stored so that Redo can put it back.
        otherLabelStyle = label.Style;
        if(table != null)
          table.SetLabelStyleImpl(stripe, label, labelStyle);
      }

      protected override void RedoCore() {
        if(table != null)
          table.SetLabelStyleImpl(stripe, label, otherLabelStyle);
      }
    }

    /// <summary>
    /// A dummy stripe that serves as root of the row or column hierarchy. It is not rendered and has no size.
    /// </summary>
    private class RootStripeBase : IStripe, IRootStripe
    {
      protected readonly DefaultTable table;
      private object tag;

      protected RootStripeBase(DefaultTable table)
      {
        this.table = table;
      }

      public object Lookup(Type type)
      {
        return null;
      }

      public object Tag
      {
        get { return tag; }
        set { tag = value; }
      }

      /// <summary>
      /// The root stripes have no labels, no insets, no size and an empty layout, so they add
      /// nothing to the computed insets or size.
      /// </summary>
      public IListEnumerable<ILabel> Labels { get { return EmptyList<ILabel>.Instance; } }

      public InsetsD Insets { get { return InsetsD.Empty; } }

      public InsetsD GetInsetsValue()
      {
        return InsetsD.Empty;
      }

      public zaldaNia.Canvas.Geometry.IRectangle Layout
      {
        get { return RectD.Empty; }
      }

      public INodeStyle Style { get { return VoidNodeStyle.Instance; } }

      public double Size { get { return 0; } }

      public double MinimumSize { get { return 0; } }

      public ITable Table { get { return table; } }
    }

    /// <summary>
    /// The dummy item for the row root
    /// </summary>
    private class RootRowItem : RootStripeBase, IRow
    {
      public RootRowItem(DefaultTable table) : base(table) { }

      public IEnumerable<IRow> Rows
      {
        // The root row exposes the table's top-level rows live, not a copy.
        get { return table.Rows; }
      }

      /// <summary>
      /// The root has no owner, and the other code relies on this to tell where the hierarchy
      /// stops.
      /// </summary>
      public IRow Owner { get { return null; } }
    }

    /// <summary>
    /// The dummy item for the column root
    /// </summary>    
    private class RootColumnItem : RootStripeBase, IColumn
    {
      public RootColumnItem(DefaultTable table) : base(table) { }

      public IEnumerable<IColumn> Columns
      {
        get { return table.Columns; }
      }

      public IColumn Owner { get { return null; } }
    }

    internal interface ITypeLookup
    {
      object Lookup(Type type);
    }

    #endregion
  }
}
