/*
 * Keeps the row and column trees of a table, their labels and its computed size, and lets a caller
 * change them. Public mutators check their input and pass the change to a private helper, which
 * updates the stripe or label, bumps a version counter and raises the matching event. The mutator
 * then adds an undo unit if an undo engine is found in this table's lookup or in the lookup of its
 * graph. Layout and outer insets are cached and recomputed on the next read after either the
 * structural or the layout counter has moved. Separate lookup chains answer queries for the table,
 * rows, columns, stripes and labels, and a decorator lets callers add links to them. Nested undo
 * units store the old value, capture the new one on undo and replay both through the same private
 * helpers, so replaying records no further undo units.
 */
namespace zaldaNia.Graph
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows;
  using zaldaNia.Geometry;
  using zaldaNia.Graph.LabelModels;
  using zaldaNia.Graph.Styles;
  using zaldaNia.Utils;

  /// <summary>
  /// Manages the <see cref="IRow"/>s and <see cref="IColumn"/>s of a table and the labels of these stripes.
  /// </summary>
  /// <remarks>
  /// All changes are recorded in the <see cref="UndoEngine"/> that can be found in the lookup of this instance,
  /// or in the lookup of the <see cref="IGraph"/> that can be found in the lookup of this instance.
  /// </remarks>
  [TypeConverter(typeof(TableTypeConverter))]
  public partial class Table : ITable, ILookup, ICloneable
  {
    /// <summary>
    /// Shared default lookups, filled once by the static constructor and exposed through read-only
    /// public properties; the instance constructor builds its own default links instead of reusing
    /// these objects.
    /// </summary>
    private static IContextLookup defaultStripeLookup;
    private static IContextLookup defaultColumnLookup;
    private static IContextLookup defaultRowLookup;
    /// <summary>
    /// The table's own insets. They are added on top of the deepest stripe insets when the outer
    /// insets are computed, and changing them through the property bumps the layout counter.
    /// </summary>
    private InsetsD insets;
    /// <summary>The lookup chain for rows.</summary>
    private readonly LookupChain rowLookup;
    /// <summary>The lookup chain for columns.</summary>
    private readonly LookupChain columnLookup;
    /// <summary>The lookup chain for all stripes.</summary>
    private readonly LookupChain stripeLookup;
    /// <summary>The lookup chain for the table itself.</summary>
    private readonly LookupChain dynamicLookup;
    /// <summary>The lookup chain for labels.</summary>
    private readonly LookupChain labelLookup;
    /// <summary>
    /// Handed out by the table's lookup for ILookupDecorator requests; it routes links that callers
    /// add into the chains below, keyed by the decorated type.
    /// </summary>
    private readonly ILookupDecorator lookupDecorator;
    /// <summary>
    /// Lazily created by the property getters on first read, so a subclass can supply its own
    /// defaults by overriding the factory methods.
    /// </summary>
    private IStripeDefaults rowDefaults;
    private IStripeDefaults columnDefaults;
    /// <summary>Stores the root row of this table.</summary>
    private readonly RootRowStripe root;
    /// <summary>Stores the root column of this table.</summary>
    private readonly RootColumnStripe rootColumn;
    /// <summary>
    /// Shared by all instances. Set by InstallStaticUndoSupport and read when the tables of newly
    /// created or restyled nodes are registered; a second install overwrites the value.
    /// </summary>
    private static UndoEngine staticUndoEngine;
    /// <summary>
    /// The links this table added to its own lookup chain for the static undo engine and graph. A
    /// non-null value blocks adding a second link and is what the remove methods take out again.
    /// </summary>
    private IContextLookupChainLink undoEngineLookupLink;
    private IContextLookupChainLink graphLookupLink;
    /// <summary>
    /// Used by the node event handler in place of the event sender, so it must be set before the
    /// handler can run; InstallStaticGraphLookup sets it before subscribing.
    /// </summary>
    private static IGraph staticGraph;
    /// <summary>
    /// The cached insets that are reported by <see cref="GetOuterInsets"/> and used by <see cref="GetSize"/>.
    /// </summary>
    private InsetsD outerInsets;

    /// <summary>Raised when a stripe has been created.</summary>
    public event EventHandler<ItemEventArgs<IStripe>> StripeCreated;

    /// <summary>Raised when a stripe has been removed.</summary>
    public event EventHandler<StripeEventArgs> StripeRemoved;

    /// <summary>Raised when a stripe has been changed.</summary>
    public event EventHandler<StripeEventArgs> StripeChanged;

    /// <summary>Raised when a label has been added.</summary>
    public event EventHandler<ItemEventArgs<ILabel>> LabelAdded;

    /// <summary>Raised when a label has been removed.</summary>
    public event EventHandler<LabelEventArgs> LabelRemoved;

    /// <summary>Raised when a label has been changed.</summary>
    public event EventHandler<ItemEventArgs<ILabel>> LabelChanged;

    /// <summary>
    /// Gets the default lookup for stripes.
    /// </summary>
    [NotNull]
    public static IContextLookup DefaultStripeLookup
    {
      get { return defaultStripeLookup; }
      private set { defaultStripeLookup = value; }
    }

    /// <summary>
    /// Gets the default lookup for columns.
    /// </summary>
    [NotNull]
    public static IContextLookup DefaultColumnLookup
    {
      get { return defaultColumnLookup; }
      private set { defaultColumnLookup = value; }
    }

    /// <summary>
    /// Gets the default lookup for rows.
    /// </summary>
    [NotNull]
    public static IContextLookup DefaultRowLookup
    {
      get { return defaultRowLookup; }
      private set { defaultRowLookup = value; }
    }

    /// <summary>
    /// Runs once before the type is first used, so the static default lookups are non-null whenever
    /// the public properties are read.
    /// </summary>
    static Table()
    {
      DefaultStripeLookup = new DefaultStripeLookupLink();
      DefaultColumnLookup = new DefaultColumnLookupLink();
      DefaultRowLookup = new DefaultRowLookupLink();
    }

    /// <summary>Stores the root-level rows.</summary>
    private readonly IList<IRow> rowCore = new List<IRow>();
    /// <summary>Stores the root-level columns.</summary>
    private readonly IList<IColumn> colCore = new List<IColumn>();
    /// <summary>Tracks the structural modifications of the table.</summary>
    private readonly TableVersion tableVersion = new TableVersion();
    /// <summary>Tracks the modifications that change the layout of the table.</summary>
    private readonly LayoutVersion layoutVersion = new LayoutVersion();
    /// <summary>The layout of the table.</summary>
    private readonly IMutableRectangle layout = new MutableRectangle();
    /// <summary>The layout modification count the layout has been computed for.</summary>
    private long lastLayoutVersion = -1L;
    /// <summary>The structural modification count the layout has been computed for.</summary>
    private long lastTableVersion = -1L;

    /// <summary>
    /// Initializes a new default instance of the <see cref="Table"/> class.
    /// </summary>
    public Table()
    {
      // The decorator only keeps a reference to this table and writes into the chains when a
      // caller adds or removes a link, so it can be created before the chains exist.
      lookupDecorator = new TableLookupDecorator(this);

      // The chain shared by rows and columns combines a link that lets an item answer for itself
      // through ILocalLookup with the default stripe lookup.
      stripeLookup = new LookupChain();
      stripeLookup.Add(new ItemLookupLink());
      stripeLookup.Add(new DefaultStripeLookupLink());

      // The row chain also contains a link that passes row queries to the shared stripe chain, so
      // a link added for IStripe answers for rows as well.
      rowLookup = new LookupChain();
      rowLookup.Add(new ItemLookupLink());
      rowLookup.Add(new StripeLookupLink(stripeLookup));
      rowLookup.Add(new DefaultRowLookupLink());

      // Mirrors the row chain for columns: item lookup, the shared stripe chain, then column
      // defaults.
      columnLookup = new LookupChain();
      columnLookup.Add(new ItemLookupLink());
      columnLookup.Add(new StripeLookupLink(stripeLookup));
      columnLookup.Add(new DefaultColumnLookupLink());

      // The table's own chain starts with a single link that answers the version counters, a
      // rectangle provider, and the decorator; the static install methods add constant links here
      // through the decorator.
      dynamicLookup = new LookupChain();
      dynamicLookup.Add(new TableLookupLink(this));

      // Labels get only the item link, so a label answers queries through its own ILocalLookup
      // unless callers decorate ILabel.
      labelLookup = new LookupChain();
      labelLookup.Add(new ItemLookupLink());

      // The root stripes are created last. They keep a reference to this table and report its
      // root-level lists as their children.
      root = new RootRowStripe(this);
      rootColumn = new RootColumnStripe(this);
    }

    /// <summary>
    /// Gets the root-level rows of the table.
    /// </summary>
    [NotNull]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public IEnumerable<IRow> Rows
    {
      // Returns the live list typed as an enumerable, so callers see later insertions and removals
      // without getting a way to modify it.
      get { return rowCore; }
    }

    /// <summary>
    /// Gets the root-level columns of the table.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [NotNull]
    public IEnumerable<IColumn> Columns
    {
      get { return colCore; }
    }

    /// <summary>
    /// Gets or sets the insets of the table.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "0")]
    public InsetsD Insets
    {
      get { return insets; }
      set
      {
        // Assigning equal insets does not touch the counter, so the cached layout stays valid.
        if (value != insets)
        {
          insets = value;
          // Moving the layout counter is enough to make the next Layout or GetOuterInsets read
          // recompute.
          ++layoutVersion.Version;
        }
      }
    }

    /// <summary>
    /// Gets the layout of the table.
    /// </summary>
    public IRectangle Layout
    {
      get
      {
        // Reading the layout recomputes it on demand, so the returned rectangle reflects every
        // structural or size change made before the read.
        VerifyLayout();
        return layout;
      }
    }

    /// <summary>
    /// Recomputes the layout if the table has been modified since it has been computed last.
    /// </summary>
    private void VerifyLayout()
    {
      // The cached counters start at -1, so the first read recomputes; after that any increment of
      // either counter triggers a recomputation.
      if (layoutVersion.Version != lastLayoutVersion || tableVersion.Version != lastTableVersion)
      {
        // ComputeLayout has to run first because GetSize reads the outerInsets field that it
        // writes.
        ComputeLayout();
        MutableRectangleExtensions.Resize(layout, GetSize());
        // Storing the counters only after both steps have finished keeps the cache marked stale if
        // either step throws.
        lastLayoutVersion = layoutVersion.Version;
        lastTableVersion = tableVersion.Version;
      }
    }

    /// <summary>
    /// Gets the insets of the table including the insets of all nested stripes.
    /// </summary>
    internal InsetsD GetOuterInsets()
    {
      // The cached field is only current after VerifyLayout, which is why this internal accessor
      // calls it instead of reading the field directly.
      VerifyLayout();
      return outerInsets;
    }

    /// <summary>
    /// Computes the insets of the table including the insets of all nested stripes.
    /// </summary>
    private void ComputeLayout()
    {
      // Rows decide the left and right insets and columns decide the top and bottom ones; on each
      // side the largest accumulated value among root-level children wins, and the table's own
      // insets are added at the end.
      var top = 0.0d;
      var bottom = 0.0d;
      var left = 0.0d;
      var right = 0.0d;

      // compute left and right
      foreach (var row in RootRow.ChildRows)
      {
        // Index 0 of the accumulated row insets is used as the left value and index 1 as the
        // right. For example, rows accumulating left 30 and 45 and right 0 and 10 give left 45 and
        // right 10.
        var result0 = TableHelper.GetAccumulatedRowInsets(row);
        left = Math.Max(left, result0[0]);
        right = Math.Max(right, result0[1]);
      }

      // compute top and bottom
      foreach (var col in RootColumn.ChildColumns)
      {
        // Same scheme for columns: index 0 is used as top and index 1 as bottom, and the maximum
        // over all root-level columns is kept.
        var result = TableHelper.GetAccumulatedColumnInsets(col);
        top = Math.Max(top, result[0]);
        bottom = Math.Max(bottom, result[1]);
      }

      // With a deepest left inset of 45 and table insets of 5 on the left, the outer left inset
      // becomes 50; with no root-level stripes only the table's own insets remain.
      outerInsets = new InsetsD(left + Insets.Left, top + Insets.Top,
          right + Insets.Right, bottom + Insets.Bottom);
    }

    /// <summary>Gets the combined size of all columns and rows of a table.</summary>
    /// <returns>Returns the size.</returns>
    private SizeD GetSize()
    {
      // Relies on ComputeLayout having refreshed this field; VerifyLayout is the only caller and
      // keeps that order.
      InsetsD outer = this.outerInsets;

      // compute width
      double width = 0d;
      // Only root-level columns are summed; nested columns are taken into account by the
      // actual-size helper. Columns of 100 and 150 with outer left 30 and right 0 give a width of
      // 280.
      foreach (var col in Columns)
      {
        width += StripeHelper.GetColumnActualSize(col);
      }

      // compute height
      double height = 0d;
      // Heights are summed the same way over root-level rows; with no rows the height is just the
      // outer top plus bottom.
      foreach (var row in Rows)
      {
        height += StripeHelper.GetRowActualSize(row);
      }

      return new SizeD(
          width + outer.Left + outer.Right,
          height + outer.Top + outer.Bottom);
    }

    /// <summary>
    /// Gets an object that is associated with this instance and is of the specified <paramref name="type"/>.
    /// </summary>
    /// <param name="type">The type specifying the requested object.</param>
    /// <returns>An object associated with this instance which is of the specified type. <c>null</c> if no object is
    /// available for the specified type.</returns>
    public virtual object Lookup(Type type)
    {
      // The table itself is the context item, so the chain's first link can answer from this
      // table's fields.
      return dynamicLookup.Lookup(this, type);
    }

    /// <summary>
    /// Performs the lookup for a row, column or label of this table.
    /// </summary>
    internal virtual object ItemLookup(IModelItem item, Type type)
    {
      // Dispatches by item kind to the matching chain. Rows are checked before columns and labels,
      // and any other item yields null.
      if (item is IRow)
      {
        return rowLookup.Lookup(item, type);
      }
      if (item is IColumn)
      {
        return columnLookup.Lookup(item, type);
      }
      if (item is ILabel)
      {
        return labelLookup.Lookup(item, type);
      }

      return null;
    }

    /// <summary>Creates a new row in the specified parent row.</summary>
    /// <param name="parentRow">The parent to put the row in or <c>null</c> for the root.</param>
    /// <param name="size">The size or <c>null</c> for the default.</param>
    /// <param name="minimumSize">The minimum size or <c>null</c> for the default.</param>
    /// <param name="insets">The insets or <c>null</c> for the default.</param>
    /// <param name="style">The style or <c>null</c> for the default.</param>
    /// <param name="tag">The tag.</param>
    /// <param name="position">The index in the parent's sequence to insert.</param>
    /// <returns>Returns the row instance.</returns>
    public virtual IRow CreateRow(IRow parentRow, double? size = null, double? minimumSize = null,
        InsetsD? insets = null, IStripeStyle style = null, object tag = null, int? position = null)
    {
      // A null parent means the root, so the new row becomes a root-level row.
      if (parentRow == null)
      {
        parentRow = RootRow;
      }
      // The default position is the current child count, which appends: with three children the
      // new row gets index 3.
      if (position == null)
      {
        position = parentRow.ChildRows.Count();
      }
      if (size == null)
      {
        size = RowDefaults.Size;
      }
      if (minimumSize == null)
      {
        minimumSize = RowDefaults.MinimumSize;
      }
      if (insets == null)
      {
        insets = RowDefaults.Insets;
      }
      // The defaults hand out a style instance per call, so the new row does not share a style
      // object with rows created earlier through this path.
      if (style == null)
      {
        style = RowDefaults.GetStyleInstance();
      }

      // Inserting raises StripeCreated before the undo unit is recorded, so event handlers already
      // see the row in place.
      IRow row = CreateRow(size.Value, minimumSize.Value, insets.Value, style, tag, parentRow, position.Value);

      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        // The unit keeps the resolved parent and index, so redo puts the row back at the same
        // place even when the caller passed nulls.
        undoEngine.AddUnit(new CreateStripeUndoUnit(this, row, parentRow, position.Value));
      }

      return row;
    }

    /// <summary>Creates a new row in the specified parent row.</summary>
    private IRow CreateRow(double size, double minimumSize, InsetsD insets,
        IStripeStyle style, object tag,
        IRow parentRow, int position)
    {
      // Builds the row first and then inserts it, so the row carries its size, insets and style
      // when StripeCreated fires.
      Row row = CreateRowInstance(size, minimumSize, insets, style, tag);
      InsertRow(parentRow, row, position);
      return row;
    }

    private void InsertRow(IRow owner, IRow row, int position)
    {
      // The root row is not a Row instance, so root-level insertion goes into this table's list
      // instead of a child collection.
      if (owner == root)
      {
        Root((Row) row, position);
        ++tableVersion.Version;
        OnStripeCreated(row);
        return;
      }
      // A non-root owner has to be a Row created by a table; any other IRow implementation is
      // rejected.
      Row parent = owner as Row;
      if (parent == null)
      {
        throw new ArgumentException("Invalid owner for new row", "owner");
      }
      parent.InsertChild(row, position);
      ++tableVersion.Version;
      OnStripeCreated(row);
    }

    /// <summary>
    /// Values are written through the mutable interface without raising events or bumping counters;
    /// the counter is bumped once when the row is inserted.
    /// </summary>
    private static Row CreateRowInstance(double size, double minimumSize, InsetsD insets, IStripeStyle style, object tag)
    {
      Row row = new Row();
      row.SetMinimumSize(minimumSize);
      ((IMutableStripe) row).SetInsets(insets);
      ((IMutableStripe) row).SetStyle(style);
      row.Tag = tag;
      ((IMutableStripe) row).SetSize(size);
      return row;
    }

    /// <summary>
    /// Creates a new column in the specified parent column.
    /// </summary>
    /// <param name="parentColumn">The parent column or <c>null</c> for the root.</param>
    /// <param name="size">The size or <c>null</c> for the default.</param>
    /// <param name="minimumSize">The minimum size or <c>null</c> for the default.</param>
    /// <param name="insets">The insets or <c>null</c> for the default.</param>
    /// <param name="style">The style or <c>null</c> for the default.</param>
    /// <param name="tag">The tag.</param>
    /// <param name="position">The position in the parent column.</param>
    /// <returns>Returns the column instance.</returns>
    public virtual IColumn CreateColumn(IColumn parentColumn, double? size = null, double? minimumSize = null,
        InsetsD? insets = null, IStripeStyle style = null, object tag = null, int? position = null)
    {
      // Mirrors CreateRow: a null parent is the root column, null values come from ColumnDefaults,
      // and a null position appends after the current children.
      if (parentColumn == null)
      {
        parentColumn = RootColumn;
      }
      if (position == null)
      {
        position = parentColumn.ChildColumns.Count();
      }
      if (size == null)
      {
        size = ColumnDefaults.Size;
      }
      if (minimumSize == null)
      {
        minimumSize = ColumnDefaults.MinimumSize;
      }
      if (insets == null)
      {
        insets = ColumnDefaults.Insets;
      }
      if (style == null)
      {
        style = ColumnDefaults.GetStyleInstance();
      }

      // Inserts and raises StripeCreated before the undo unit is recorded with the resolved parent
      // and index.
      IColumn column = CreateColumn(size.Value, minimumSize.Value, insets.Value, style, tag, parentColumn, position.Value);

      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.AddUnit(new CreateStripeUndoUnit(this, column, parentColumn, position.Value));
      }

      return column;
    }

    /// <summary>
    /// Builds the column with its values set, then inserts it, so event handlers see a fully set-up
    /// column.
    /// </summary>
    private IColumn CreateColumn(double size, double minimumSize, InsetsD insets, IStripeStyle style, object tag,
        IColumn parent, int position)
    {
      Column column = CreateColumnInstance(size, minimumSize, insets, style, tag);
      InsertColumn(parent, column, position);
      return column;
    }

    /// <summary>
    /// Root-level columns go into this table's column list; any other owner has to be a Column
    /// created by a table, or the call throws.
    /// </summary>
    private void InsertColumn(IColumn owner, IColumn column, int position)
    {
      if (owner == rootColumn)
      {
        Root((Column) column, position);
        ++tableVersion.Version;
        OnStripeCreated(column);
        return;
      }
      Column parent = owner as Column;
      if (parent == null)
      {
        throw new ArgumentException("Invalid owner for new column", "owner");
      }
      parent.InsertChild(column, position);
      ++tableVersion.Version;
      OnStripeCreated(column);
    }

    /// <summary>
    /// Undo units only hold stripes typed as IStripe, so this picks the row or column path; a row
    /// paired with a column owner, or the reverse, throws.
    /// </summary>
    private void InsertStripe(IStripe owner, IStripe stripe, int position)
    {
      if (owner is IColumn && stripe is IColumn)
      {
        InsertColumn((IColumn) owner, (IColumn) stripe, position);
        return;
      }
      if (owner is IRow && stripe is IRow)
      {
        InsertRow((IRow) owner, (IRow) stripe, position);
        return;
      }
      throw new ArgumentException("Invalid types for stripe and owner");
    }

    /// <summary>
    /// Same set-up as for rows; the values are written directly without events because insertion
    /// reports the new column.
    /// </summary>
    private static Column CreateColumnInstance(double size, double minimumSize, InsetsD insets, IStripeStyle style, object tag)
    {
      Column column = new Column();
      column.SetMinimumSize(minimumSize);
      ((IMutableStripe) column).SetInsets(insets);
      ((IMutableStripe) column).SetStyle(style);
      column.Tag = tag;
      ((IMutableStripe) column).SetSize(size);
      return column;
    }

    /// <summary>Raises the <see cref="StripeCreated"/> event.</summary>
    /// <param name="stripe">The newly created stripe.</param>
    protected virtual void OnStripeCreated([NotNull] IStripe stripe)
    {
      // The event is only raised when there are subscribers.
      if (StripeCreated != null)
      {
        StripeCreated(this, new ItemEventArgs<IStripe>(stripe));
      }
    }

    /// <summary>
    /// Removes the specified stripe together with its labels and child stripes.
    /// </summary>
    /// <param name="stripe">The stripe to remove.</param>
    internal virtual void RemoveRecursively(IStripe stripe)
    {
      // Only the stripe's own labels are removed here; its child stripes are not visited and stay
      // in whatever structure the row or column keeps.
      if (stripe is IRootStripe)
      {
        throw new ArgumentException("Cannot remove the root item", "stripe");
      }
      // The unit is created before anything is detached because the parent and index are read from
      // the stripe, and detaching changes them.
      UndoEngine undoEngine = GetUndoEngine();
      if (stripe is IRow)
      {
        IRow row = (IRow) stripe;
        IRow owner = row.ParentRow;
        int position = StripeHelper.GetIndex(row);
        RemoveStripeUndoUnit unit = undoEngine != null ? new RemoveStripeUndoUnit(this, stripe, owner, position) : null;
        // The labels are copied into a new list because removing a label changes the collection
        // being iterated. Each label removal records its own undo unit before the stripe's unit is
        // added.
        foreach (ILabel label in new List<ILabel>(row.Labels))
        {
          Remove(label);
        }
        // Removing the row raises StripeRemoved with the former parent; the undo unit is only
        // added after this succeeds.
        RemoveRow(row);
        if (unit != null)
        {
          undoEngine.AddUnit(unit);
        }
      }
      else if (stripe is IColumn)
      {
        // Same sequence for columns: read parent and index, remove labels from a copy, remove the
        // column, then record the unit. A stripe that is neither a row nor a column is ignored.
        IColumn column = (IColumn) stripe;
        IColumn owner = column.ParentColumn;
        int position = StripeHelper.GetIndex(column);
        RemoveStripeUndoUnit unit = undoEngine != null ? new RemoveStripeUndoUnit(this, stripe, owner, position) : null;
        foreach (ILabel label in new List<ILabel>(column.Labels))
        {
          Remove(label);
        }
        RemoveColumn(column);
        if (unit != null)
        {
          undoEngine.AddUnit(unit);
        }
      }
    }

    /// <summary>Removes a stripe from the table; its child stripes are moved to the stripe's parent.</summary>
    /// <param name="stripe">The stripe to remove.</param>
    public virtual void Remove(IStripe stripe)
    {
      // The root stripes cannot be removed; a detached stripe without a parent is silently left as
      // it is.
      if (stripe is IRootStripe)
      {
        throw new ArgumentException("Cannot remove the root item", "stripe");
      }
      IStripe owner = StripeHelper.GetParentStripe(stripe);
      if (owner != null)
      {
        int position = StripeHelper.GetIndex(stripe);
        // Children are captured before removal, while they are still reachable from the stripe.
        List<IStripe> children = StripeHelper.GetChildStripes(stripe).ToList();
        RemoveRecursively(stripe);
        // Every child is inserted at the removed stripe's former index, so inserting in reverse
        // keeps the original order. With children A, B, C of a stripe at index 2, inserting C,
        // then B, then A at index 2 leaves A, B, C at indices 2, 3 and 4.
        children.Reverse();
        foreach (IStripe child in children)
        {
          StripeHelper.SetParent(owner, child, position);
        }
      }
    }

    /// <summary>
    /// Only rows created by a table can be removed. A row whose parent is neither the root nor a
    /// Row, including a row without a parent, is rejected.
    /// </summary>
    private void RemoveRow(IRow row)
    {
      Row tableRow = row as Row;
      if (tableRow == null)
      {
        throw new ArgumentException("Cannot remove a row which has not been created by a table instance", "row");
      }
      IRow owner = row.ParentRow;
      // Root-level rows leave this table's list; the event still reports the root row as the
      // former owner.
      if (owner == root)
      {
        Unroot(tableRow);
        ++tableVersion.Version;
        OnStripeRemoved(owner, row);
        return;
      }
      Row parent = owner as Row;
      if (parent == null)
      {
        throw new ArgumentException("Cannot remove a row which has not been created by a table instance", "row");
      }
      parent.RemoveChild(row);
      ++tableVersion.Version;
      OnStripeRemoved(owner, row);
    }

    /// <summary>
    /// Column counterpart of RemoveRow with the same ownership checks and event.
    /// </summary>
    private void RemoveColumn(IColumn column)
    {
      Column tableColumn = column as Column;
      if (tableColumn == null)
      {
        throw new ArgumentException("Cannot remove a column which has not been created by a table instance", "column");
      }
      IColumn owner = column.ParentColumn;
      if (owner == rootColumn)
      {
        Unroot(tableColumn);
        ++tableVersion.Version;
        OnStripeRemoved(owner, column);
        return;
      }
      Column parent = owner as Column;
      if (parent == null)
      {
        throw new ArgumentException("Cannot remove a column which has not been created by a table instance", "column");
      }
      parent.RemoveChild(column);
      ++tableVersion.Version;
      OnStripeRemoved(owner, column);
    }

    /// <summary>
    /// Removes a stripe without touching labels and without recording undo; the undo units call it
    /// so that replaying does not record new units.
    /// </summary>
    private void UnrootStripe(IStripe stripe)
    {
      if (stripe is IRootStripe)
      {
        throw new ArgumentException("Cannot remove the root item", "stripe");
      }
      if (stripe is IRow)
      {
        RemoveRow((IRow) stripe);
        return;
      }
      if (stripe is IColumn)
      {
        RemoveColumn((IColumn) stripe);
      }
    }

    /// <summary>Raises the <see cref="StripeRemoved"/> event.</summary>
    /// <param name="owner">The former owner of the stripe.</param>
    /// <param name="stripe">The removed stripe.</param>
    protected virtual void OnStripeRemoved([NotNull] IStripe owner, [NotNull] IStripe stripe)
    {
      // The table passed in the event arguments is this instance, because the stripe has been
      // removed from this table.
      if (StripeRemoved != null)
      {
        StripeRemoved(this, new StripeEventArgs(stripe, owner, this));
      }
    }

    /// <summary>Gets the undo engine from this instance's lookup or from the lookup of the graph.</summary>
    private UndoEngine GetUndoEngine()
    {
      // The table's own lookup is asked first; it may hold a constant link added by
      // InstallStaticUndoSupport.
      UndoEngine undoEngine = Lookup(typeof(UndoEngine)) as UndoEngine;
      if (undoEngine == null)
      {
        // Otherwise the graph found in this table's lookup, for example one added by
        // InstallStaticGraphLookup, is asked for its engine.
        IGraph graph = Lookup(typeof(IGraph)) as IGraph;
        if (graph != null)
        {
          undoEngine = graph.Lookup(typeof(UndoEngine)) as UndoEngine;
        }
      }
      // Null when neither source has an engine; callers then apply their change without recording
      // undo.
      return undoEngine;
    }

    /// <summary>
    /// Makes the undo engine of the <paramref name="graph"/> available to the tables of all current and future nodes.
    /// </summary>
    public static void InstallStaticUndoSupport([NotNull] IGraph graph)
    {
      // The engine is held in a static field, so tables of any graph's nodes registered later get
      // this engine, even outside the graph passed here.
      staticUndoEngine = LookupExtensions.Lookup<UndoEngine>(graph);
      // Tables of existing nodes are registered directly; nodes whose table lookup does not yield
      // a Table are skipped.
      foreach (INode node in graph.Nodes)
      {
        RegisterUndoEngine(node);
      }
      // Style changes are watched as well as creation because a new node style can give the node a
      // different table that still lacks the link.
      graph.NodeCreated += OnNodeChangedForUndo;
      graph.NodeStyleChanged += OnNodeChangedForUndo;
    }

    /// <summary>
    /// Makes the <paramref name="graph"/> available to the tables of all current and future nodes.
    /// </summary>
    public static void InstallStaticGraphLookup([NotNull] IGraph graph)
    {
      // The graph is stored before subscribing because the event handler reads this static field,
      // not the event sender.
      staticGraph = graph;
      foreach (INode node in graph.Nodes)
      {
        RegisterGraph(node, graph);
      }
      // As with undo support, new and restyled nodes are registered through the same path as
      // existing ones.
      graph.NodeCreated += OnNodeChangedForGraph;
      graph.NodeStyleChanged += OnNodeChangedForGraph;
    }

    /// <summary>
    /// Only the Table implementation gets the link; other ITable implementations are left
    /// untouched.
    /// </summary>
    private static void RegisterUndoEngine(INode node)
    {
      Table table = LookupExtensions.Lookup<ITable>(node) as Table;
      if (table != null)
      {
        table.AddUndoEngineLookup(staticUndoEngine);
      }
    }

    private static void RegisterGraph(INode node, IGraph graph)
    {
      Table table = LookupExtensions.Lookup<ITable>(node) as Table;
      if (table != null)
      {
        table.AddGraphLookup(graph);
      }
    }

    /// <summary>
    /// The link is added only once per table: while one exists, later calls do nothing, even if the
    /// static engine has since changed.
    /// </summary>
    private void AddUndoEngineLookup(UndoEngine undoEngine)
    {
      // The decorator comes from this table's own lookup, which by default answers with the
      // decorator built in the constructor.
      ILookupDecorator decorator = LookupExtensions.Lookup<ILookupDecorator>(this);
      // The guard requires a decorator that accepts ITable, which routes the link into this
      // table's own lookup chain that GetUndoEngine queries.
      if (decorator != null && decorator.CanDecorate(typeof(ITable)) && undoEngineLookupLink == null)
      {
        undoEngineLookupLink = LookupExtensions.AddConstant<ITable, UndoEngine>(decorator, undoEngine);
      }
    }

    private void AddGraphLookup(IGraph graph)
    {
      ILookupDecorator decorator = LookupExtensions.Lookup<ILookupDecorator>(this);
      if (decorator != null && decorator.CanDecorate(typeof(ITable)) && graphLookupLink == null)
      {
        graphLookupLink = LookupExtensions.AddConstant<ITable, IGraph>(decorator, graph);
      }
    }

    /// <summary>
    /// Removes the exact link stored when it was added, then clears the field so a later install
    /// can add a new one.
    /// </summary>
    private void RemoveUndoEngineLookup()
    {
      ILookupDecorator decorator = LookupExtensions.Lookup<ILookupDecorator>(this);
      if (decorator != null && decorator.CanDecorate(typeof(ITable)) && undoEngineLookupLink != null)
      {
        decorator.RemoveLookup(typeof(ITable), undoEngineLookupLink);
        undoEngineLookupLink = null;
      }
    }

    private void RemoveGraphLookup()
    {
      ILookupDecorator decorator = LookupExtensions.Lookup<ILookupDecorator>(this);
      if (decorator != null && decorator.CanDecorate(typeof(ITable)) && graphLookupLink != null)
      {
        decorator.RemoveLookup(typeof(ITable), graphLookupLink);
        graphLookupLink = null;
      }
    }

    /// <summary>
    /// Mirrors registration: nodes whose lookup does not yield a Table are skipped.
    /// </summary>
    private static void UnregisterUndoEngine(INode node)
    {
      Table table = LookupExtensions.Lookup<ITable>(node) as Table;
      if (table != null)
      {
        table.RemoveUndoEngineLookup();
      }
    }

    private static void UnregisterGraph(INode node)
    {
      Table table = LookupExtensions.Lookup<ITable>(node) as Table;
      if (table != null)
      {
        table.RemoveGraphLookup();
      }
    }

    /// <summary>
    /// Reverts <see cref="InstallStaticUndoSupport"/>.
    /// </summary>
    public static void UninstallStaticUndoSupport([NotNull] IGraph graph)
    {
      // Unsubscribing before the loop stops nodes created during the loop from getting a new link.
      graph.NodeCreated -= OnNodeChangedForUndo;
      graph.NodeStyleChanged -= OnNodeChangedForUndo;
      foreach (INode node in graph.Nodes)
      {
        UnregisterUndoEngine(node);
      }
      // Tables of nodes outside the given graph keep any link they already have; only the static
      // value used for future registrations is cleared here.
      staticUndoEngine = null;
    }

    /// <summary>
    /// Reverts <see cref="InstallStaticGraphLookup"/>.
    /// </summary>
    public static void UninstallStaticGraphLookup([NotNull] IGraph graph)
    {
      graph.NodeCreated -= OnNodeChangedForGraph;
      graph.NodeStyleChanged -= OnNodeChangedForGraph;
      foreach (INode node in graph.Nodes)
      {
        UnregisterGraph(node);
      }
      staticGraph = null;
    }

    /// <summary>
    /// Registers the node carried in the event; RegisterUndoEngine skips tables that already hold a
    /// link.
    /// </summary>
    private static void OnNodeChangedForUndo(object sender, ItemEventArgs<INode> args)
    {
      RegisterUndoEngine(args.Item);
    }

    private static void OnNodeChangedForGraph(object sender, ItemEventArgs<INode> args)
    {
      // Uses the stored graph, not the event sender, as the value of the new link.
      RegisterGraph(args.Item, staticGraph);
    }

    /// <summary>
    /// Sets the size of the specified stripe.
    /// </summary>
    public virtual void SetSize(IStripe stripe, double size)
    {
      // Changing the size of a root stripe is a no-op, whereas a stripe from another table is an
      // error.
      if (stripe is IRootStripe)
      {
        return;
      }
      if (stripe.Table != this)
      {
        throw new ArgumentException("Can't set the size of a stripe which has not been created by this table instance", "stripe");
      }
      // The old size is read before the change so the undo unit can restore it.
      double oldSize = stripe.Size;
      SetStripeSize(stripe, size);
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.AddUnit(new SetStripeSizeUndoUnit(this, stripe, oldSize));
      }
    }

    /// <summary>
    /// Restricts changes to the table's own Row and Column types, then bumps the layout counter so
    /// the next layout read includes the new size.
    /// </summary>
    private void SetStripeSize(IStripe stripe, double size)
    {
      if (stripe is Row)
      {
        ((IMutableStripe) stripe).SetSize(size);
        ++layoutVersion.Version;
      }
      else if (stripe is Column)
      {
        ((IMutableStripe) stripe).SetSize(size);
        ++layoutVersion.Version;
      }
      else
      {
        throw new ArgumentException("Can't set the size of a stripe which has not been created by this table instance", "stripe");
      }
      // The event reports the parent stripe and this table as both the current and the former
      // table, because only the size changed.
      OnStripeChanged(StripeHelper.GetParentStripe(stripe), stripe, this);
    }

    /// <summary>
    /// Sets the minimum size of the specified stripe.
    /// </summary>
    public virtual void SetMinimumSize(IStripe stripe, double minimumSize)
    {
      // Same checks as SetSize: the root is ignored and a foreign stripe throws.
      if (stripe is IRootStripe)
      {
        return;
      }
      if (stripe.Table != this)
      {
        throw new ArgumentException("Can't set the minimum size of a stripe which has not been created by this table instance", "stripe");
      }
      // The old value is captured first so undo can restore it after the layout counter has
      // already moved.
      double oldMinimumSize = stripe.MinimumSize;
      SetStripeMinimumSize(stripe, minimumSize);
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.AddUnit(new SetStripeMinimumSizeUndoUnit(this, stripe, oldMinimumSize));
      }
    }

    private void SetStripeMinimumSize(IStripe stripe, double minimumSize)
    {
      // The minimum size can change the actual size, so the layout version is bumped as well.
      if (stripe is Row)
      {
        ((Row) stripe).SetMinimumSize(minimumSize);
        ++layoutVersion.Version;
      }
      else if (stripe is Column)
      {
        ((Column) stripe).SetMinimumSize(minimumSize);
        ++layoutVersion.Version;
      }
      else
      {
        throw new ArgumentException("Can't set the minimum size of a stripe which has not been created by this table instance", "stripe");
      }
      OnStripeChanged(StripeHelper.GetParentStripe(stripe), stripe, this);
    }

    /// <summary>
    /// Sets the insets of the specified stripe.
    /// </summary>
    public virtual void SetInsets(IStripe stripe, InsetsD insets)
    {
      // Root stripes have fixed empty insets, so the call returns without recording anything.
      if (stripe is IRootStripe)
      {
        return;
      }
      if (stripe.Table != this)
      {
        throw new ArgumentException("Can't set the insets of a stripe which has not been created by this table instance", "stripe");
      }
      InsetsD oldInsets = stripe.Insets;
      SetStripeInsets(stripe, insets);
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.AddUnit(new SetStripeInsetsUndoUnit(this, stripe, oldInsets));
      }
    }

    /// <summary>
    /// Stripe insets feed the accumulated outer insets, so the layout counter is bumped to make the
    /// next read recompute them.
    /// </summary>
    private void SetStripeInsets(IStripe stripe, InsetsD insets)
    {
      if (stripe is Row)
      {
        ((IMutableStripe) stripe).SetInsets(insets);
        ++layoutVersion.Version;
      }
      else if (stripe is Column)
      {
        ((IMutableStripe) stripe).SetInsets(insets);
        ++layoutVersion.Version;
      }
      else
      {
        throw new ArgumentException("Can't set the insets of a stripe which has not been created by this table instance", "stripe");
      }
      OnStripeChanged(StripeHelper.GetParentStripe(stripe), stripe, this);
    }

    /// <summary>
    /// Sets the style of the specified stripe.
    /// </summary>
    public virtual void SetStyle(IStripe stripe, IStripeStyle style)
    {
      // Root stripes report a fixed empty style, so setting one is ignored.
      if (stripe is IRootStripe)
      {
        return;
      }
      if (stripe.Table != this)
      {
        throw new ArgumentException("Can't set the style of a stripe which has not been created by this table instance", "stripe");
      }
      IStripeStyle oldStyle = stripe.Style;
      SetStripeStyle(stripe, style);
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.AddUnit(new SetStripeStyleUndoUnit(this, stripe, oldStyle));
      }
    }

    /// <summary>
    /// Unlike size and insets, a style change does not bump the layout counter, so the cached
    /// layout is kept.
    /// </summary>
    private void SetStripeStyle(IStripe stripe, IStripeStyle style)
    {
      if (stripe is Row)
      {
        ((IMutableStripe) stripe).SetStyle(style);
      }
      else if (stripe is Column)
      {
        ((IMutableStripe) stripe).SetStyle(style);
      }
      else
      {
        throw new ArgumentException("Can't set the style of a stripe which has not been created by this table instance", "stripe");
      }
      OnStripeChanged(StripeHelper.GetParentStripe(stripe), stripe, this);
    }

    /// <summary>Raises the <see cref="StripeChanged"/> event.</summary>
    /// <param name="owner">The owner of the stripe.</param>
    /// <param name="stripe">The changed stripe.</param>
    /// <param name="oldTable">The table the stripe belonged to before the change.</param>
    protected virtual void OnStripeChanged([NotNull] IStripe owner, [NotNull] IStripe stripe, [NotNull] ITable oldTable)
    {
      // The event is only raised when there are subscribers; the former table lets handlers tell a
      // move between tables from an in-place change.
      if (StripeChanged != null)
      {
        StripeChanged(this, new StripeEventArgs(stripe, owner, oldTable));
      }
    }

    /// <summary>Moves the specified row from its current parent to a new parent.</summary>
    /// <param name="owner">The new owner.</param>
    /// <param name="row">The row to move.</param>
    /// <param name="position">The index in the parent's sequence to insert or <c>null</c> to append.</param>
    /// <exception cref="System.ArgumentException">If the row is the <see cref="RootRow"/> or has not been created by a table.</exception>
    public virtual void SetParent(IRow owner, IRow row, int? position = null)
    {
      // Reparenting the root row is rejected before anything else is checked.
      if (row is IRootStripe)
      {
        throw new ArgumentException("Cannot reparent the root item", "row");
      }
      if (position == null)
      {
        // Appending uses the owner's current child count. When the row already sits under the same
        // owner, the row itself is not counted, because it is detached before it is inserted.
        position = owner.ChildRows.Count();
        if (row.ParentRow == owner)
        {
          position = position.Value - 1;
        }
      }
      // The row has to be a Row created by a table, because detaching and attaching work on that
      // class.
      Row tableRow = row as Row;
      if (tableRow == null)
      {
        throw new ArgumentException("Cannot reparent a row which has not been created by a table instance", "row");
      }

      // The old parent and table are read before detaching, because detaching changes them and
      // both the event and the undo unit need them.
      UndoEngine undoEngine = GetUndoEngine();
      IRow stripeOwner = row.ParentRow;
      ITable oldTable = row.Table;
      // A row without a parent is inserted as if it were new: StripeCreated is raised and a
      // creation unit is recorded instead of a reparent unit.
      if (stripeOwner == null)
      {
        InsertRow(owner, row, position.Value);
        if (undoEngine != null)
        {
          undoEngine.AddUnit(new CreateStripeUndoUnit(this, row, owner, position.Value));
        }
        return;
      }

      // Moving a row to its own index under the same parent changes nothing, so no event or undo
      // unit is produced.
      int oldPosition = StripeHelper.GetIndex(row);
      if (stripeOwner == owner && position.Value == oldPosition)
      {
        return;
      }

      // Detaching first makes the index count positions in the list without the row; the detach
      // goes through the row's current table, which can differ from this one.
      DetachRow(tableRow);
      AttachRow(tableRow, owner, position.Value);
      // Attaching raises no StripeCreated, so a move reports only this StripeChanged event with
      // the old parent and old table.
      OnStripeChanged(stripeOwner, row, oldTable);
      if (undoEngine != null)
      {
        // The unit records both ends of the move so undo and redo can each detach and reattach the
        // row.
        undoEngine.AddUnit(new ReparentStripeUndoUnit(this, oldTable, row, stripeOwner, oldPosition, owner, position.Value));
      }
    }

    /// <summary>
    /// Like InsertRow but without raising an event, because callers report the move themselves.
    /// </summary>
    private void AttachRow(Row row, IRow owner, int position)
    {
      if (owner == root)
      {
        Root(row, position);
        ++tableVersion.Version;
        return;
      }
      Row parent = owner as Row;
      if (parent == null)
      {
        throw new ArgumentException("Cannot reparent a row which has not been created by a table instance", "row");
      }
      parent.InsertChild(row, position);
      ++tableVersion.Version;
    }

    /// <summary>
    /// Static because the row may belong to another table; when it belongs to a Table, that table
    /// detaches it so its own counter moves.
    /// </summary>
    private static void DetachRow(Row row)
    {
      Table table = row.Table as Table;
      if (table != null)
      {
        table.DetachFromParent(row);
        return;
      }
      // Without an owning Table, a Row parent is asked directly; if neither applies, a non-null
      // table that is not a Table is asked to remove the row.
      Row parent = row.ParentRow as Row;
      if (parent != null)
      {
        parent.RemoveChild(row);
        return;
      }
      if (row.Table != null)
      {
        row.Table.Remove(row);
      }
    }

    /// <summary>
    /// Root-level rows leave this table's list; a parent that is not a Row leaves the row
    /// untouched, and no event is raised here.
    /// </summary>
    private void DetachFromParent(Row row)
    {
      IRow owner = row.ParentRow;
      if (owner == root)
      {
        Unroot(row);
        ++tableVersion.Version;
        return;
      }
      Row parent = owner as Row;
      if (parent != null)
      {
        parent.RemoveChild(row);
        ++tableVersion.Version;
      }
    }

    /// <summary>Moves the specified column from its current parent to a new parent.</summary>
    /// <param name="owner">The new owner.</param>
    /// <param name="column">The column to move.</param>
    /// <param name="position">The index in the parent's sequence to insert or <c>null</c> to append.</param>
    /// <exception cref="System.ArgumentException">If the column is the <see cref="RootColumn"/> or has not been created by a table.</exception>
    public virtual void SetParent(IColumn owner, IColumn column, int? position = null)
    {
      // Column counterpart of the row overload: the root column is rejected first.
      if (column is IRootStripe)
      {
        throw new ArgumentException("Cannot reparent the root item", "column");
      }
      // Appending under the current parent uses count minus one, because the column is detached
      // before it is inserted. With four children including the column, the target index is 3.
      if (position == null)
      {
        position = owner.ChildColumns.Count();
        if (column.ParentColumn == owner)
        {
          position = position.Value - 1;
        }
      }
      Column tableColumn = column as Column;
      if (tableColumn == null)
      {
        throw new ArgumentException("Cannot reparent a column which has not been created by a table instance", "column");
      }

      UndoEngine undoEngine = GetUndoEngine();
      IColumn stripeOwner = column.ParentColumn;
      ITable oldTable = column.Table;
      // A column without a parent is inserted as new, with StripeCreated and a creation undo unit.
      if (stripeOwner == null)
      {
        InsertColumn(owner, column, position.Value);
        if (undoEngine != null)
        {
          undoEngine.AddUnit(new CreateStripeUndoUnit(this, column, owner, position.Value));
        }
        return;
      }

      int oldPosition = StripeHelper.GetIndex(column);
      if (stripeOwner == owner && position.Value == oldPosition)
      {
        return;
      }

      // Detaches through the column's current table before attaching, so the index counts
      // positions without the column.
      DetachColumn(tableColumn);
      AttachColumn(tableColumn, owner, position.Value);
      OnStripeChanged(stripeOwner, column, oldTable);
      if (undoEngine != null)
      {
        undoEngine.AddUnit(new ReparentStripeUndoUnit(this, oldTable, column, stripeOwner, oldPosition, owner, position.Value));
      }
    }

    /// <summary>
    /// Inserts without raising an event; SetParent and the reparent undo unit raise StripeChanged
    /// themselves.
    /// </summary>
    private void AttachColumn(Column column, IColumn owner, int position)
    {
      if (owner == rootColumn)
      {
        Root(column, position);
        ++tableVersion.Version;
        return;
      }
      Column parent = owner as Column;
      if (parent == null)
      {
        throw new ArgumentException("Cannot reparent a column which has not been created by a table instance", "column");
      }
      parent.InsertChild(column, position);
      ++tableVersion.Version;
    }

    /// <summary>
    /// Uses the column's current Table if there is one, otherwise its Column parent, otherwise asks
    /// its other ITable to remove it.
    /// </summary>
    private static void DetachColumn(Column column)
    {
      Table table = column.Table as Table;
      if (table != null)
      {
        table.DetachFromParent(column);
        return;
      }
      Column parent = column.ParentColumn as Column;
      if (parent != null)
      {
        parent.RemoveChild(column);
        return;
      }
      if (column.Table != null)
      {
        column.Table.Remove(column);
      }
    }

    /// <summary>
    /// Root-level columns leave this table's list; any other parent has to be a Column, otherwise
    /// nothing happens.
    /// </summary>
    private void DetachFromParent(Column column)
    {
      IColumn owner = column.ParentColumn;
      if (owner == rootColumn)
      {
        Unroot(column);
        ++tableVersion.Version;
        return;
      }
      Column parent = owner as Column;
      if (parent != null)
      {
        parent.RemoveChild(column);
        ++tableVersion.Version;
      }
    }

    /// <summary>
    /// Creates a label, provides some default values and adds it to the owner's label collection.
    /// </summary>
    /// <param name="owner">The stripe to own the new label.</param>
    /// <param name="text">The initial text.</param>
    /// <param name="layoutParameter">The <see cref="ILabelModelParameter">label model parameter</see> or <c>null</c> for a default.</param>
    /// <param name="style">The <see cref="ILabelStyle">label style</see> or <c>null</c> for a default.</param>
    /// <param name="preferredSize">The preferred size to use or <c>null</c> for automatic computation.</param>
    /// <param name="tag">Custom information attached to the label.</param>
    public virtual ILabel AddLabel(IStripe owner, string text, ILabelModelParameter layoutParameter = null,
        ILabelStyle style = null, SizeD? preferredSize = null, object tag = null)
    {
      // The root stripes have no label collection, so adding to them throws.
      if (owner is IRootStripe)
      {
        throw new ArgumentException("Cannot add a label to the root item", "owner");
      }
      // Default parameter and style are chosen by the helper from this table and the owner, so
      // rows and columns can get different defaults.
      if (layoutParameter == null)
      {
        layoutParameter = TableHelper.GetDefaultLabelLayoutParameter(this, owner);
      }
      if (style == null)
      {
        style = TableHelper.GetDefaultLabelStyle(this, owner);
      }

      // Without a given size the helper estimates one up front, with no measured value passed in,
      // so the label can be created with a size.
      bool hasPreferredSize = preferredSize.HasValue;
      SizeD actualPreferredSize = hasPreferredSize
          ? preferredSize.Value
          : TableHelper.GetPreferredLabelSize(this, owner, style, layoutParameter, text, null);
      // Creating the label raises LabelAdded before the undo unit is recorded.
      ILabel label = CreateLabel(owner, layoutParameter, style, text, actualPreferredSize, tag);

      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.AddUnit(new AddLabelUndoUnit(this, owner, label));
      }

      // Only estimated sizes are checked; a size passed by the caller is kept as it is.
      if (!hasPreferredSize)
      {
        // update size if the renderer reports a different preferred size
        SizeD size = label.Style.Renderer.GetPreferredSize(label, label.Style);
        if (size != actualPreferredSize)
        {
          // The correction goes through the public setter, so it raises LabelChanged and records
          // its own undo unit after the add unit.
          SetPreferredSize(label, size);
          return label;
        }
      }
      return label;
    }

    /// <summary>
    /// Creates a new label at the specified owner.
    /// </summary>
    /// <returns>A new label.</returns>
    private ILabel CreateLabel([NotNull] IStripe owner, [NotNull] ILabelModelParameter layoutParameter,
        [NotNull] ILabelStyle style, [NotNull] string text, SizeD preferredSize, object tag)
    {
      // The owner's label handler creates the label and adds it to the owner's collection.
      ILabel label = LookupExtensions.SafeLookup<IStripeLabelHandler>(owner).CreateLabel(layoutParameter, style, text, preferredSize, tag);
      OnLabelAdded(label);
      return label;
    }

    /// <summary>
    /// Puts an existing label back through the owner's handler and raises LabelAdded; used by undo
    /// and redo, so it records nothing.
    /// </summary>
    private void AddLabelImpl(IStripe owner, ILabel label)
    {
      LookupExtensions.SafeLookup<IStripeLabelHandler>(owner).AddLabel(label);
      OnLabelAdded(label);
    }

    /// <summary>
    /// Sets the <see cref="ILabel.Text">text</see> of the specified <paramref name="label"/>.
    /// </summary>
    /// <param name="label">The label to modify.</param>
    /// <param name="value">The new content.</param>
    public virtual void SetText(ILabel label, string value)
    {
      // Setting the same text returns before the ownership check, so even a label from another
      // owner goes through unchanged.
      if (value == label.Text)
      {
        return;
      }
      var owner = label.Owner as IStripe;
      // The owner has to be a stripe whose table is this instance; labels of other owners are
      // rejected.
      if (owner == null || owner.Table != this)
      {
        throw new ArgumentException("Cannot set the text of a label that is not bound to this table instance.", "label");
      }

      // The old text is read before the change so the undo unit can restore it.
      var oldValue = label.Text;
      SetLabelText(owner, label, value);
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.AddUnit(new SetLabelTextUndoUnit(this, owner, label, oldValue));
      }
      // Runs after the text unit is recorded; whether the preferred size follows the text depends
      // on the owner's label defaults.
      UpdatePreferredSize(label);
    }

    /// <summary>
    /// Writes the text through the owner's handler and raises LabelChanged without recording undo,
    /// which is what the undo unit relies on.
    /// </summary>
    private void SetLabelText(IStripe owner, ILabel label, string value)
    {
      LookupExtensions.SafeLookup<IStripeLabelHandler>(owner).SetLabelText(label, value);
      OnLabelChanged(label);
    }

    /// <summary>
    /// Adjustment happens only when the label defaults for the owner's kind of stripe ask for it.
    /// </summary>
    private void UpdatePreferredSize(ILabel label)
    {
      if (GetLabelDefaults(label).AutoAdjustPreferredSize)
      {
        TableHelper.AdjustPreferredLabelSize(this, label);
      }
    }

    /// <summary>
    /// Labels of columns use the column defaults; any other owner falls back to the row defaults.
    /// </summary>
    private ILabelDefaults GetLabelDefaults(ILabel label)
    {
      if (label.Owner is IColumn)
      {
        return ColumnDefaults.Labels;
      }
      return RowDefaults.Labels;
    }

    /// <summary>
    /// Removes the specified label of this table.
    /// </summary>
    /// <param name="label">The label to remove.</param>
    public virtual void Remove(ILabel label)
    {
      // The label has to belong to a stripe of this table, or the call throws before anything is
      // removed.
      var owner = label.Owner as IStripe;
      if (owner == null || owner.Table != this)
      {
        throw new ArgumentException("Cannot remove a label that is not bound to this table instance.", "label");
      }

      // LabelRemoved is raised before the undo unit is recorded.
      DetachLabel(owner, label);
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.AddUnit(new RemoveLabelUndoUnit(this, owner, label));
      }
    }

    /// <summary>
    /// Removes through the owner's handler and raises LabelRemoved with the owner, because the
    /// label no longer reports it afterwards.
    /// </summary>
    private void DetachLabel(IStripe owner, ILabel label)
    {
      LookupExtensions.SafeLookup<IStripeLabelHandler>(owner).RemoveLabel(label);
      OnLabelRemoved(owner, label);
    }

    /// <summary>
    /// Sets the <see cref="ILabel.PreferredSize">preferred size</see> of the specified <paramref name="label"/>.
    /// </summary>
    /// <param name="label">The label to modify.</param>
    /// <param name="value">The new preferred size.</param>
    public virtual void SetPreferredSize(ILabel label, SizeD value)
    {
      // An equal size returns at once, so no event or undo unit is produced.
      if (value == label.PreferredSize)
      {
        return;
      }
      var owner = label.Owner as IStripe;
      if (owner == null || owner.Table != this)
      {
        throw new ArgumentException("Cannot set the preferred size of a label that is not bound to this table instance.", "label");
      }

      // The old size is kept for the undo unit, which captures the new size later when undo runs.
      var oldValue = label.PreferredSize;
      SetPreferredLabelSize(owner, label, value);
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.AddUnit(new SetPreferredSizeUndoUnit(this, owner, label, oldValue));
      }
    }

    /// <summary>
    /// Writes through the owner's handler and raises LabelChanged without recording undo.
    /// </summary>
    private void SetPreferredLabelSize(IStripe owner, ILabel label, SizeD value)
    {
      LookupExtensions.SafeLookup<IStripeLabelHandler>(owner).SetLabelPreferredSize(label, value);
      OnLabelChanged(label);
    }

    /// <summary>
    /// Sets the <see cref="ILabelModelParameter">label model parameter</see> of the specified <paramref name="label"/>.
    /// </summary>
    /// <param name="label">The label to modify.</param>
    /// <param name="layoutParameter">The new parameter.</param>
    public virtual void SetLayoutParameter(ILabel label, ILabelModelParameter layoutParameter)
    {
      // Passing the current parameter returns before any check.
      if (layoutParameter == label.LayoutParameter)
      {
        return;
      }
      // The parameter has to accept this label; this check runs before ownership is verified.
      if (!layoutParameter.Supports(label))
      {
        throw new ArgumentException("The parameter does not support this kind of label.", "layoutParameter");
      }
      // The label has to belong to a stripe of this table.
      var owner = label.Owner as IStripe;
      if (owner == null || owner.Table != this)
      {
        throw new ArgumentException("Cannot set the model parameter of a label that is not bound to this table instance.", "label");
      }

      var oldValue = label.LayoutParameter;
      SetLabelLayoutParameter(owner, label, layoutParameter);
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.AddUnit(new SetLabelLayoutParameterUndoUnit(this, owner, label, oldValue));
      }
    }

    private void SetLabelLayoutParameter(IStripe owner, [NotNull] ILabel label, [NotNull] ILabelModelParameter layoutParameter)
    {
      LookupExtensions.SafeLookup<IStripeLabelHandler>(owner).SetLabelLayoutParameter(label, layoutParameter);
      OnLabelChanged(label);
    }

    /// <summary>
    /// Sets the <see cref="ILabelStyle">label style</see> of the specified <paramref name="label"/>.
    /// </summary>
    /// <param name="label">The label to modify.</param>
    /// <param name="style">The new style.</param>
    public virtual void SetStyle(ILabel label, ILabelStyle style)
    {
      // Same pattern as the other label setters: no-op on an equal style, ownership check, change,
      // undo unit.
      if (style == label.Style)
      {
        return;
      }
      var owner = label.Owner as IStripe;
      if (owner == null || owner.Table != this)
      {
        throw new ArgumentException("Cannot set the style of a label that is not bound to this table instance.");
      }

      var oldValue = label.Style;
      SetLabelStyle(owner, label, style);
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.AddUnit(new SetLabelStyleUndoUnit(this, owner, label, oldValue));
      }
      // A new style can change the rendered size, so the preferred size is adjusted if the owner's
      // defaults ask for it.
      UpdatePreferredSize(label);
    }

    /// <summary>
    /// Writes through the owner's handler and raises LabelChanged without recording undo.
    /// </summary>
    private void SetLabelStyle(IStripe owner, ILabel label, ILabelStyle style)
    {
      LookupExtensions.SafeLookup<IStripeLabelHandler>(owner).SetLabelStyle(label, style);
      OnLabelChanged(label);
    }

    /// <summary>Notifies that the specified <paramref name="label"/> has been added.</summary>
    protected virtual void OnLabelAdded([NotNull] ILabel label)
    {
      // The event is only raised when there are subscribers.
      if (LabelAdded != null)
      {
        LabelAdded(this, new ItemEventArgs<ILabel>(label));
      }
    }

    /// <summary>Notifies that the specified <paramref name="label"/> has been changed.</summary>
    protected virtual void OnLabelChanged([NotNull] ILabel label)
    {
      // The event arguments carry the label's current owner, read when the event fires.
      if (LabelChanged != null)
      {
        LabelChanged(this, new LabelEventArgs(label, label.Owner));
      }
    }

    /// <summary>Notifies that the specified <paramref name="label"/> of the specified <paramref name="owner"/> has been removed.</summary>
    protected virtual void OnLabelRemoved([NotNull] ILabelOwner owner, [NotNull] ILabel label)
    {
      // The owner is passed in because the removed label is detached by the time this runs.
      if (LabelRemoved != null)
      {
        LabelRemoved(this, new LabelEventArgs(label, owner));
      }
    }

    /// <summary>Gets or sets the defaults for rows.</summary>
    public IStripeDefaults RowDefaults
    {
      // Created on first read; assigning null makes the next read create fresh defaults.
      get { return rowDefaults ?? (rowDefaults = CreateRowDefaults()); }
      set { rowDefaults = value; }
    }

    /// <summary>Creates the defaults for rows.</summary>
    [NotNull]
    protected virtual IStripeDefaults CreateRowDefaults()
    {
      // Default rows are transparent without an outline, and their labels use DefaultLabelStyle
      // with the West parameter; the 30 inset is on the left.
      return new StripeDefaults
      {
        Style = new NodeStyleStripeStyleAdapter(new ShapeNodeStyle
        {
          Brush = System.Windows.Media.Brushes.Transparent,
          Pen = null
        }),
        Labels = new LabelDefaults
        {
          Style = new DefaultLabelStyle(),
          LayoutParameter = StretchStripeLabelModel.West
        },
        Insets = new InsetsD(30, 0, 0, 0)
      };
    }

    /// <summary>Gets or sets the defaults for columns.</summary>
    public IStripeDefaults ColumnDefaults
    {
      // Created on first read like the row defaults.
      get { return columnDefaults ?? (columnDefaults = CreateColumnDefaults()); }
      set { columnDefaults = value; }
    }

    /// <summary>Creates the defaults for columns.</summary>
    [NotNull]
    protected virtual IStripeDefaults CreateColumnDefaults()
    {
      // Default columns match the rows but with a 30 inset at the top, the North parameter and
      // vertically centered label text.
      return new StripeDefaults
      {
        Style = new NodeStyleStripeStyleAdapter(new ShapeNodeStyle
        {
          Brush = System.Windows.Media.Brushes.Transparent,
          Pen = null
        }),
        Labels = new LabelDefaults
        {
          Style = new DefaultLabelStyle
          {
            VerticalTextAlignment = VerticalAlignment.Center
          },
          LayoutParameter = StretchStripeLabelModel.North
        },
        Insets = new InsetsD(0, 30, 0, 0)
      };
    }

    /// <summary>
    /// Creates a clone of this instance.
    /// </summary>
    /// <returns>The clone of this instance.</returns>
    public virtual object Clone()
    {
      // The copy starts from a fresh table, so lookup links added for the static undo engine or
      // graph are not carried over.
      Table result = new Table();
      // The default clone hook returns the same instances, so the copy shares defaults with this
      // table unless a subclass overrides it.
      result.ColumnDefaults = CloneDefaults(ColumnDefaults);
      result.RowDefaults = CloneDefaults(RowDefaults);
      // Copying insets bumps the new table's layout counter; both counters are overwritten at the
      // end.
      result.Insets = Insets;

      Table destination = result;
      // Root-level rows are cloned if they support ICloneable, otherwise the same instance is
      // appended to the copy's root.
      foreach (IRow tableRow in Rows)
      {
        destination.Root((Row) CloneStripe(tableRow));
      }
      foreach (IColumn tableColumn in Columns)
      {
        destination.Root((Column) CloneStripe(tableColumn));
      }

      // Counters are copied after the stripes are added, so the copy reports the same versions;
      // its cached layout is still recomputed on first read because its stored counters start at
      // -1.
      destination.tableVersion.Version = tableVersion.Version;
      destination.layoutVersion.Version = layoutVersion.Version;

      return destination;
    }

    /// <summary>Clones the defaults instance.</summary>
    /// <param name="originalDefaults">The defaults to clone.</param>
    /// <returns>Returns the clone of the defaults.</returns>
    [NotNull]
    protected virtual IStripeDefaults CloneDefaults([NotNull] IStripeDefaults originalDefaults)
    {
      // Returns the given instance unchanged.
      return originalDefaults;
    }

    /// <summary>
    /// Clones the specified row.
    /// </summary>
    [NotNull]
    protected virtual IRow CloneStripe([NotNull] IRow row)
    {
      // Rows that cannot be cloned are returned as they are.
      if (!(row is ICloneable))
      {
        return row;
      }
      return (IRow) ((ICloneable) row).Clone();
    }

    /// <summary>
    /// Clones the specified column.
    /// </summary>
    [NotNull]
    protected virtual IColumn CloneStripe([NotNull] IColumn column)
    {
      if (!(column is ICloneable))
      {
        return column;
      }
      return (IColumn) ((ICloneable) column).Clone();
    }

    /// <summary>Gets the root of the rows.</summary>
    public IRow RootRow
    {
      // The root row is a placeholder whose children are this table's root-level rows.
      get { return root; }
    }

    /// <summary>Gets the root of the columns.</summary>
    public IColumn RootColumn
    {
      get { return rootColumn; }
    }

    /// <summary>
    /// Appends a row at root level and bumps the structural counter; used by Clone and other
    /// internal callers.
    /// </summary>
    internal void Root(Row row)
    {
      // The parent is set before the row is added to the list, so the row already reports the root
      // when it shows up in Rows.
      row.SetParent(root);
      rowCore.Add(row);
      ++tableVersion.Version;
    }

    /// <summary>
    /// Inserts at an index in the root-level list; the index has to be between 0 and the list
    /// length, as List insertion requires.
    /// </summary>
    private void Root(Row row, int position)
    {
      row.SetParent(root);
      rowCore.Insert(position, row);
      ++tableVersion.Version;
    }

    /// <summary>
    /// Clears the parent and drops the row from the root-level list; a row not in the list leaves
    /// the list unchanged.
    /// </summary>
    private void Unroot(Row tableRow)
    {
      tableRow.SetParent(null);
      rowCore.Remove(tableRow);
      ++tableVersion.Version;
    }

    /// <summary>
    /// Column counterpart of Root(Row).
    /// </summary>
    internal void Root(Column column)
    {
      column.SetParent(rootColumn);
      colCore.Add(column);
      ++tableVersion.Version;
    }

    /// <summary>
    /// Inserts at the given index in the root-level column list.
    /// </summary>
    private void Root(Column column, int position)
    {
      column.SetParent(rootColumn);
      colCore.Insert(position, column);
      ++tableVersion.Version;
    }

    /// <summary>
    /// Clears the parent and removes the column from the root-level list.
    /// </summary>
    private void Unroot(Column tableColumn)
    {
      tableColumn.SetParent(null);
      colCore.Remove(tableColumn);
      ++tableVersion.Version;
    }

    /// <summary>
    /// Gets the bounds of the cell given by <paramref name="column"/> and <paramref name="row"/> of the table of
    /// <paramref name="tableNode"/>.
    /// </summary>
    public static RectD GetTableModelItemLayout([NotNull] INode tableNode, [NotNull] IColumn column, [NotNull] IRow row)
    {
      // Delegates to TableHelper, which works from the node that carries the table.
      return TableHelper.GetCellLayout(tableNode, column, row);
    }

    /// <summary>
    /// Places <paramref name="node"/> in the cell given by <paramref name="column"/> and <paramref name="row"/> of the
    /// table of <paramref name="tableNode"/>.
    /// </summary>
    public static void BindModel([NotNull] IGraph graph, [NotNull] INode node, [NotNull] INode tableNode,
        [NotNull] IColumn column, [NotNull] IRow row, bool setCurrent = true, bool merge = false)
    {
      // Delegates to TableHelper; setCurrent and merge are passed through unchanged.
      TableHelper.BindModel(graph, node, tableNode, column, row, setCurrent, merge);
    }

    /// <summary>
    /// The first link of the table's own chain; it answers from the table's fields and consults no
    /// next link.
    /// </summary>
    private class TableLookupLink : IContextLookupChainLink, IContextLookup
    {
      private readonly Table table;

      public TableLookupLink(Table table)
      {
        this.table = table;
      }

      /// <summary>
      /// Ignores the next link, so requests this link does not answer end in the empty lookup.
      /// </summary>
      public void SetNext(IContextLookup next)
      {
      }

      /// <summary>
      /// Answers the two version counters, a rectangle provider over the layout, and the decorator.
      /// </summary>
      public object Lookup(object item, Type type)
      {
        if (type == typeof(TableVersion))
        {
          return table.tableVersion;
        }
        if (type == typeof(LayoutVersion))
        {
          return table.layoutVersion;
        }
        // Reading Layout here recomputes the layout if it is stale before the provider is created.
        if (type == typeof(IRectangleProvider))
        {
          return RectangleProviders.Create(table.Layout);
        }
        if (type == typeof(ILookupDecorator))
        {
          return table.lookupDecorator;
        }
        return Lookups.Empty.Lookup(type);
      }
    }

    /// <summary>
    /// Passes every stripe query on to the shared stripe chain, so rows and columns also get links
    /// added for IStripe.
    /// </summary>
    private class StripeLookupLink : AbstractContextLookupChainLink
    {
      private readonly LookupChain stripeLookup;

      public StripeLookupLink(LookupChain stripeLookup)
      {
        this.stripeLookup = stripeLookup;
      }

      public override object Lookup(object item, Type type)
      {
        // A stripe's query ends in the stripe chain; only non-stripe items go on to the rest of
        // the row or column chain.
        if (item is IStripe)
        {
          return stripeLookup.Lookup(item, type);
        }
        return base.Lookup(item, type);
      }
    }

    /// <summary>
    /// Lets callers add and remove lookup links for rows, columns, stripes, labels and the table
    /// itself.
    /// </summary>
    private class TableLookupDecorator : ILookupDecorator
    {
      private readonly Table table;

      public TableLookupDecorator(Table table)
      {
        this.table = table;
      }

      /// <summary>
      /// Accepts exactly the five types that AddLookup and RemoveLookup handle.
      /// </summary>
      public bool CanDecorate(Type type)
      {
        if (type == typeof(IRow))
        {
          return true;
        }
        if (type == typeof(IColumn))
        {
          return true;
        }
        if (type == typeof(ITable))
        {
          return true;
        }
        if (type == typeof(IStripe))
        {
          return true;
        }
        if (type == typeof(ILabel))
        {
          return true;
        }
        return false;
      }

      /// <summary>
      /// Each type maps to one chain; ITable maps to the table's own chain that Lookup queries.
      /// </summary>
      public void AddLookup(Type type, IContextLookupChainLink lookup)
      {
        if (type == typeof(IRow))
        {
          table.rowLookup.Add(lookup);
          return;
        }
        if (type == typeof(IColumn))
        {
          table.columnLookup.Add(lookup);
          return;
        }
        if (type == typeof(IStripe))
        {
          table.stripeLookup.Add(lookup);
          return;
        }
        if (type == typeof(ITable))
        {
          table.dynamicLookup.Add(lookup);
          return;
        }
        if (type == typeof(ILabel))
        {
          table.labelLookup.Add(lookup);
          return;
        }
        // Adding for any other type throws, matching CanDecorate returning false for it.
        throw new ArgumentException("Cannot decorate type " + type);
      }

      /// <summary>
      /// Removing for an unknown type does nothing, unlike adding.
      /// </summary>
      public void RemoveLookup(Type type, IContextLookupChainLink lookup)
      {
        if (type == typeof(IRow))
        {
          table.rowLookup.Remove(lookup);
          return;
        }
        if (type == typeof(IColumn))
        {
          table.columnLookup.Remove(lookup);
          return;
        }
        if (type == typeof(IStripe))
        {
          table.stripeLookup.Remove(lookup);
          return;
        }
        if (type == typeof(ITable))
        {
          table.dynamicLookup.Remove(lookup);
          return;
        }
        if (type == typeof(ILabel))
        {
          table.labelLookup.Remove(lookup);
        }
      }
    }

    /// <summary>
    /// Lets items answer lookups about themselves through ILocalLookup.
    /// </summary>
    private class ItemLookupLink : IContextLookupChainLink, IContextLookup
    {
      private IContextLookup next;

      public object Lookup(object item, Type type)
      {
        // Items that implement ILocalLookup answer alone: their result is returned even when it is
        // null, and the next link is not asked.
        ILocalLookup localLookup = item as ILocalLookup;
        if (localLookup == null)
        {
          if (next != null)
          {
            return next.Lookup(item, type);
          }
          // Without a next link, items that cannot answer for themselves get null.
          return null;
        }
        return localLookup.LocalLookup(type);
      }

      public void SetNext(IContextLookup next)
      {
        this.next = next;
      }
    }

    /// <summary>
    /// Undo removes the created stripe again and redo puts it back at the recorded parent and
    /// index.
    /// </summary>
    private class CreateStripeUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly IStripe stripe;
      private readonly IStripe owner;
      private readonly int position;

      public CreateStripeUndoUnit(Table table, IStripe stripe, IStripe owner, int position)
          : base(StringResources.GetString("CreateStripe.UndoName"), StringResources.GetString("CreateStripe.RedoName"))
      {
        this.table = table;
        this.stripe = stripe;
        this.owner = owner;
        this.position = position;
      }

      /// <summary>
      /// Removing does not touch labels and records no undo; StripeRemoved is raised.
      /// </summary>
      public override void Undo()
      {
        table.UnrootStripe(stripe);
      }

      /// <summary>
      /// Reinsertion raises StripeCreated again, as on creation.
      /// </summary>
      public override void Redo()
      {
        table.InsertStripe(owner, stripe, position);
      }
    }

    /// <summary>
    /// Inverse of the creation unit: redo removes the stripe, undo reinserts it at its former
    /// parent and index.
    /// </summary>
    private class RemoveStripeUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly IStripe stripe;
      private readonly IStripe owner;
      private readonly int position;

      public RemoveStripeUndoUnit(Table table, IStripe stripe, IStripe owner, int position)
          : base(StringResources.GetString("RemoveStripe.UndoName"), StringResources.GetString("RemoveStripe.RedoName"))
      {
        this.table = table;
        this.stripe = stripe;
        this.owner = owner;
        this.position = position;
      }

      public override void Redo()
      {
        table.UnrootStripe(stripe);
      }

      /// <summary>
      /// Reinsertion restores the stripe only; its labels are restored by their own units.
      /// </summary>
      public override void Undo()
      {
        table.InsertStripe(owner, stripe, position);
      }
    }

    /// <summary>
    /// Restores a stripe size; the new size is captured when undo runs.
    /// </summary>
    private class SetStripeSizeUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly IStripe stripe;
      private readonly double oldSize;
      private double newSize;

      public SetStripeSizeUndoUnit(Table table, IStripe stripe, double oldSize)
          : base(StringResources.GetString("SetStripeSize.UndoName"), StringResources.GetString("SetStripeSize.RedoName"))
      {
        this.table = table;
        this.stripe = stripe;
        this.oldSize = oldSize;
      }

      public override void Undo()
      {
        // Reading the current size here lets redo restore exactly the value that was in place
        // before the undo.
        newSize = stripe.Size;
        if (table != null)
        {
          table.SetStripeSize(stripe, oldSize);
        }
      }

      /// <summary>
      /// Replays through the private setter, which bumps the layout counter and raises
      /// StripeChanged but records no undo.
      /// </summary>
      public override void Redo()
      {
        if (table != null)
        {
          table.SetStripeSize(stripe, newSize);
        }
      }
    }

    /// <summary>
    /// Same scheme for the minimum size: old value stored, new value captured on undo.
    /// </summary>
    private class SetStripeMinimumSizeUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly IStripe stripe;
      private readonly double oldMinimumSize;
      private double newMinimumSize;

      public SetStripeMinimumSizeUndoUnit(Table table, IStripe stripe, double oldMinimumSize)
          : base(StringResources.GetString("SetStripeMinimumSize.UndoName"), StringResources.GetString("SetStripeMinimumSize.RedoName"))
      {
        this.table = table;
        this.stripe = stripe;
        this.oldMinimumSize = oldMinimumSize;
      }

      public override void Undo()
      {
        newMinimumSize = stripe.MinimumSize;
        if (table != null)
        {
          table.SetStripeMinimumSize(stripe, oldMinimumSize);
        }
      }

      public override void Redo()
      {
        if (table != null)
        {
          table.SetStripeMinimumSize(stripe, newMinimumSize);
        }
      }
    }

    /// <summary>
    /// Same scheme for stripe insets; the replayed change bumps the layout counter.
    /// </summary>
    private class SetStripeInsetsUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly IStripe stripe;
      private readonly InsetsD oldInsets;
      private InsetsD newInsets;

      public SetStripeInsetsUndoUnit(Table table, IStripe stripe, InsetsD oldInsets)
          : base(StringResources.GetString("SetStripeInsets.UndoName"), StringResources.GetString("SetStripeInsets.RedoName"))
      {
        this.table = table;
        this.stripe = stripe;
        this.oldInsets = oldInsets;
      }

      public override void Undo()
      {
        newInsets = stripe.Insets;
        if (table != null)
        {
          table.SetStripeInsets(stripe, oldInsets);
        }
      }

      public override void Redo()
      {
        if (table != null)
        {
          table.SetStripeInsets(stripe, newInsets);
        }
      }
    }

    /// <summary>
    /// Same scheme for stripe styles; replaying raises StripeChanged without moving the layout
    /// counter.
    /// </summary>
    private class SetStripeStyleUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly IStripe stripe;
      private readonly IStripeStyle oldStyle;
      private IStripeStyle newStyle;

      public SetStripeStyleUndoUnit(Table table, IStripe stripe, IStripeStyle oldStyle)
          : base(StringResources.GetString("SetStripeStyle.UndoName"), StringResources.GetString("SetStripeStyle.RedoName"))
      {
        this.table = table;
        this.stripe = stripe;
        this.oldStyle = oldStyle;
      }

      public override void Undo()
      {
        newStyle = stripe.Style;
        if (table != null)
        {
          table.SetStripeStyle(stripe, oldStyle);
        }
      }

      public override void Redo()
      {
        if (table != null)
        {
          table.SetStripeStyle(stripe, newStyle);
        }
      }
    }

    /// <summary>
    /// Stores both ends of a move, including the former table, so undo and redo can each detach and
    /// reattach the stripe.
    /// </summary>
    private class ReparentStripeUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly ITable oldTable;
      private readonly IStripe stripe;
      private readonly IStripe oldOwner;
      private readonly int oldPosition;
      private readonly IStripe newOwner;
      private readonly int newPosition;

      public ReparentStripeUndoUnit(Table table, ITable oldTable, IStripe stripe, IStripe oldOwner, int oldPosition,
          IStripe newOwner, int newPosition)
          : base(StringResources.GetString("ReparentStripe.UndoName"), StringResources.GetString("ReparentStripe.RedoName"))
      {
        this.table = table;
        this.oldTable = oldTable;
        this.stripe = stripe;
        this.oldOwner = oldOwner;
        this.oldPosition = oldPosition;
        this.newOwner = newOwner;
        this.newPosition = newPosition;
      }

      /// <summary>
      /// Checks the concrete type because attaching works on Row and Column.
      /// </summary>
      public override void Undo()
      {
        if (stripe is Column)
        {
          Column column = (Column) stripe;
          // Detaches through whatever table currently holds the column, then attaches it to the
          // old parent through this table.
          DetachColumn(column);
          table.AttachColumn(column, (IColumn) oldOwner, oldPosition);
          // The event reports the parent the stripe just left and that parent's table as the
          // former table.
          table.OnStripeChanged(newOwner, column, newOwner.Table);
        }
        else if (stripe is Row)
        {
          Row row = (Row) stripe;
          DetachRow(row);
          table.AttachRow(row, (IRow) oldOwner, oldPosition);
          table.OnStripeChanged(newOwner, row, newOwner.Table);
        }
      }

      /// <summary>
      /// Repeats the move: detach from the old position, attach at the new parent and index.
      /// </summary>
      public override void Redo()
      {
        if (stripe is Column)
        {
          Column column = (Column) stripe;
          DetachColumn(column);
          table.AttachColumn(column, (IColumn) newOwner, newPosition);
          // Reports the old parent and its table as where the stripe came from.
          table.OnStripeChanged(oldOwner, column, oldOwner.Table);
        }
        else if (stripe is Row)
        {
          Row row = (Row) stripe;
          DetachRow(row);
          table.AttachRow(row, (IRow) newOwner, newPosition);
          table.OnStripeChanged(oldOwner, row, oldOwner.Table);
        }
      }
    }

    /// <summary>
    /// Undo detaches the added label and redo puts the same instance back through the owner's
    /// handler.
    /// </summary>
    private class AddLabelUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly IStripe owner;
      private readonly ILabel label;

      public AddLabelUndoUnit(Table table, IStripe owner, ILabel label)
          : base(StringResources.GetString("AddLabel.UndoName"), StringResources.GetString("AddLabel.RedoName"))
      {
        this.table = table;
        this.owner = owner;
        this.label = label;
      }

      public override void Undo()
      {
        if (table != null)
        {
          table.DetachLabel(owner, label);
        }
      }

      /// <summary>
      /// Reattaching raises LabelAdded again without recording undo.
      /// </summary>
      public override void Redo()
      {
        if (table != null)
        {
          table.AddLabelImpl(owner, label);
        }
      }
    }

    /// <summary>
    /// Restores label text; the text at the time of undo becomes the redo value.
    /// </summary>
    private class SetLabelTextUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly IStripe owner;
      private readonly ILabel label;
      private readonly string oldText;
      private string newText;

      public SetLabelTextUndoUnit(Table table, IStripe owner, ILabel label, string oldText)
          : base(StringResources.GetString("SetLabelText.UndoName"), StringResources.GetString("SetLabelText.RedoName"))
      {
        this.table = table;
        this.owner = owner;
        this.label = label;
        this.oldText = oldText;
      }

      public override void Undo()
      {
        // Captured before the old text is written back, so redo restores the text exactly as it
        // was before the undo.
        newText = label.Text;
        if (table != null)
        {
          table.SetLabelText(owner, label, oldText);
        }
      }

      public override void Redo()
      {
        if (table != null)
        {
          table.SetLabelText(owner, label, newText);
        }
      }
    }

    /// <summary>
    /// Inverse of the add unit: undo reattaches the removed label and redo detaches it again.
    /// </summary>
    private class RemoveLabelUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly IStripe owner;
      private readonly ILabel label;

      public RemoveLabelUndoUnit(Table table, IStripe owner, ILabel label)
          : base(StringResources.GetString("RemoveLabel.UndoName"), StringResources.GetString("RemoveLabel.RedoName"))
      {
        this.table = table;
        this.owner = owner;
        this.label = label;
      }

      public override void Undo()
      {
        if (table != null)
        {
          table.AddLabelImpl(owner, label);
        }
      }

      public override void Redo()
      {
        if (table != null)
        {
          table.DetachLabel(owner, label);
        }
      }
    }

    /// <summary>
    /// Restores a label's preferred size; the current size is captured when undo runs.
    /// </summary>
    private class SetPreferredSizeUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly IStripe owner;
      private readonly ILabel label;
      private readonly SizeD oldSize;
      private SizeD newSize;

      public SetPreferredSizeUndoUnit(Table table, IStripe owner, ILabel label, SizeD oldSize)
          : base(StringResources.GetString("SetPreferredLabelSize.UndoName"), StringResources.GetString("SetPreferredLabelSize.RedoName"))
      {
        this.table = table;
        this.owner = owner;
        this.label = label;
        this.oldSize = oldSize;
      }

      public override void Undo()
      {
        newSize = label.PreferredSize;
        if (table != null)
        {
          table.SetPreferredLabelSize(owner, label, oldSize);
        }
      }

      public override void Redo()
      {
        if (table != null)
        {
          table.SetPreferredLabelSize(owner, label, newSize);
        }
      }
    }

    /// <summary>
    /// Restores a label model parameter; replay skips the support check that the public setter
    /// makes.
    /// </summary>
    private class SetLabelLayoutParameterUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly IStripe owner;
      private readonly ILabel label;
      private readonly ILabelModelParameter oldParameter;
      private ILabelModelParameter newParameter;

      public SetLabelLayoutParameterUndoUnit(Table table, IStripe owner, ILabel label, ILabelModelParameter oldParameter)
          : base(StringResources.GetString("SetLabelLayoutParameter.UndoName"), StringResources.GetString("SetLabelLayoutParameter.RedoName"))
      {
        this.table = table;
        this.owner = owner;
        this.label = label;
        this.oldParameter = oldParameter;
      }

      public override void Undo()
      {
        newParameter = label.LayoutParameter;
        if (table != null)
        {
          table.SetLabelLayoutParameter(owner, label, oldParameter);
        }
      }

      public override void Redo()
      {
        if (table != null)
        {
          table.SetLabelLayoutParameter(owner, label, newParameter);
        }
      }
    }

    /// <summary>
    /// Restores a label style; replay does not adjust the preferred size as the public setter does.
    /// </summary>
    private class SetLabelStyleUndoUnit : UndoUnitBase
    {
      private readonly Table table;
      private readonly IStripe owner;
      private readonly ILabel label;
      private readonly ILabelStyle oldStyle;
      private ILabelStyle newStyle;

      public SetLabelStyleUndoUnit(Table table, IStripe owner, ILabel label, ILabelStyle oldStyle)
          : base(StringResources.GetString("SetLabelStyle.UndoName"), StringResources.GetString("SetLabelStyle.RedoName"))
      {
        this.table = table;
        this.owner = owner;
        this.label = label;
        this.oldStyle = oldStyle;
      }

      public override void Undo()
      {
        newStyle = label.Style;
        if (table != null)
        {
          table.SetLabelStyle(owner, label, oldStyle);
        }
      }

      public override void Redo()
      {
        if (table != null)
        {
          table.SetLabelStyle(owner, label, newStyle);
        }
      }
    }

    /// <summary>
    /// Placeholder at the top of the row and column trees: no labels, empty insets and layout, void
    /// style, zero sizes, and a lookup that answers null.
    /// </summary>
    private class RootStripe : IStripe, ILabelOwner, IModelItem, ILookup, ITagOwner, IRootStripe
    {
      protected readonly Table table;
      private object tag;

      protected RootStripe(Table table)
      {
        this.table = table;
      }

      /// <summary>
      /// Returns null for every type, so the root does not take part in the lookup chains.
      /// </summary>
      public object Lookup(Type type)
      {
        return null;
      }

      /// <summary>
      /// The only settable state of the root; it is stored and returned without events or undo.
      /// </summary>
      public object Tag
      {
        get { return tag; }
        set { tag = value; }
      }

      public IListEnumerable<ILabel> Labels
      {
        get { return EmptyListEnumerable<ILabel>.Instance; }
      }

      /// <summary>
      /// Empty insets keep the root from adding anything when outer insets are computed.
      /// </summary>
      public InsetsD Insets
      {
        get { return InsetsD.Empty; }
      }

      public IRectangle Layout
      {
        get { return RectD.Empty; }
      }

      public IStripeStyle Style
      {
        get { return VoidStripeStyle.Instance; }
      }

      public double Size
      {
        get { return 0d; }
      }

      public double MinimumSize
      {
        get { return 0d; }
      }

      public ITable Table
      {
        get { return table; }
      }
    }

    /// <summary>
    /// Root row whose children are the table's root-level rows and which has no parent.
    /// </summary>
    private class RootRowStripe : RootStripe, IRow
    {
      public RootRowStripe(Table table) : base(table)
      {
      }

      /// <summary>
      /// Returns the live root-level list, so counting it gives the append position used by
      /// CreateRow.
      /// </summary>
      public IEnumerable<IRow> ChildRows
      {
        get { return table.Rows; }
      }

      public IRow ParentRow
      {
        get { return null; }
      }
    }

    /// <summary>
    /// Root column whose children are the table's root-level columns and which has no parent.
    /// </summary>
    private class RootColumnStripe : RootStripe, IColumn
    {
      public RootColumnStripe(Table table) : base(table)
      {
      }

      /// <summary>
      /// Returns the live root-level column list, read by ComputeLayout and CreateColumn.
      /// </summary>
      public IEnumerable<IColumn> ChildColumns
      {
        get { return table.Columns; }
      }

      public IColumn ParentColumn
      {
        get { return null; }
      }
    }

    /// <summary>
    /// Implemented by items that answer lookups themselves; ItemLookupLink hands requests for such
    /// items here.
    /// </summary>
    internal interface ILocalLookup
    {
      object LocalLookup(Type type);
    }
  }
}
