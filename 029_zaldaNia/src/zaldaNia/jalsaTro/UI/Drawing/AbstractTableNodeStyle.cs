/*
 * Draws a table-shaped node as a tree of layers. The root CanvasLayer holds the background visual
 * as child 0 and a nested layer as child 1, which gets one visual per stripe that has a visual
 * creator. CreateVisual walks the top-level columns and rows, each one depth-first, in the order
 * TableRenderingOrder sets. UpdateVisual reuses the old tree only when the TableState stored on
 * its root matches a fresh snapshot of table, change count, background style and order; in every
 * other case it rebuilds. Lookup exposes the table, a stripe hit tester and an insets provider
 * that sums the insets of the outermost stripes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Graph.Styles;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Subclasses only supply TableProvider; drawing, updating, lookup and cloning all come from this
  /// base class.
  /// </summary>
  [Obfuscation(StripAfterObfuscation=false, Exclude=true, ApplyToMembers=false)]
  public abstract class AbstractTableNodeStyle : NodeStyleBase<CanvasLayer>, ITableNodeStyle
  {
    /// <summary> 
    /// Gets a provider that supplies the <see cref="ITable"/> instance that contains the table structure. 
    /// </summary>
    public abstract ITableProvider TableProvider { get; }

    /// <summary> 
    /// Gets or sets whether the columns or the rows are rendered first 
    /// </summary>
    /// <exclude/>
    /// <seealso cref="TableRenderingOrder"/>
    [Obfuscation(StripAfterObfuscation=false, Exclude=true), DefaultValue(TableRenderingOrder.ColumnsFirst)]
    public TableRenderingOrder TableRenderingOrder
    {
      get { return m_tableRenderingOrder; }
      set { m_tableRenderingOrder = value; }
    }
    /// <summary>
    /// Read by CreateVisual, UpdateVisual and the hit tester built in Lookup, and copied into each
    /// TableState, so changing it makes the next update rebuild the whole tree.
    /// </summary>
    private TableRenderingOrder m_tableRenderingOrder;


    #region Default styling

    /// <summary>
    /// One shared instance with a white fill and a black pen backs every style that keeps the
    /// default background. Because RectangleStyle stores the last node handed to it, this instance
    /// always draws whichever node last asked for it.
    /// </summary>
    private static readonly INodeStyle defaultBackgroundStyle = new RectangleStyle(System.Windows.Media.Brushes.White, zaldaNia.Canvas.Drawing.Pens.Black);
    private INodeStyle m_BackgroundStyle = defaultBackgroundStyle;

    /// <summary> 
    /// Gets or sets the <see cref="INodeStyle"/> used to customize the table's background. 
    /// </summary>
    /// <exclude/>
    [Obfuscation(StripAfterObfuscation= false, Exclude = true)]
    public INodeStyle BackgroundStyle
    {
      // When this is null, both background helpers return null instead of building a visual.
      get { return m_BackgroundStyle; }
      set { m_BackgroundStyle = value; }
    }

    private static class StyleNames{
      /// <summary>
      /// Maps exactly one known name to the shared default background; any other string, including
      /// null, yields VoidNodeStyle.Instance.
      /// </summary>
      public static INodeStyle FromName(string name) {
        if(name == "AbstractTableNodeStyle.defaultBackgroundStyle") {
          return defaultBackgroundStyle;
        }

        return Common.VoidNodeStyle.Instance;
      }
    }

    ///<exclude/>
    private class StyleTypeConverter : TypeConverter
    {
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
        return false;
      }

      public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
      {
        return StyleNames.FromName((String)value);
      }

      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
        return true;
      }
    }

    /// <summary>
    /// Acts as its own renderer, visual creator and bounds provider, so every getter returns this
    /// and shares the single node field.
    /// </summary>
    private class RectangleStyle: INodeStyle, INodeStyleRenderer, IVisualCreator,  IBoundsProvider{

      private readonly Brush fill;
      private readonly Pen line;

      /// <summary>
      /// Null until GetVisualCreator or GetBoundsProvider has run, so CreateVisual, UpdateVisual or
      /// GetBounds called earlier would dereference null.
      /// </summary>
      private INode node;

      public RectangleStyle(Brush fill, Pen line) {
        this.fill = fill;
        this.line = line;
      }

      public object Clone() {
        // A shallow copy: the clone shares the fill brush and the pen and keeps the node it was
        // last given.
        return MemberwiseClone();
      }

      public INodeStyleRenderer Renderer
      {
        get { return this; }
      }

      /// <summary>
      /// CreateVisual, UpdateVisual and GetBounds use the node passed to the most recent call here
      /// or to GetBoundsProvider.
      /// </summary>
      public IVisualCreator GetVisualCreator(INode item, INodeStyle style) {
        this.node = item;
        return this;
      }

      public IBoundsProvider GetBoundsProvider(INode item, INodeStyle style) {
        this.node = item;
        return this;
      }


      /// <summary>
      /// The background is always visible but never hit, never inside a marquee and has no context
      /// or geometry, so it takes no part in selection or hit testing.
      /// </summary>
      public IVisibilityTest GetVisibilityTest(INode item, INodeStyle style) {
        return VisibilityTests.Always;
      }


      public IHitTestable GetHitTestable(INode item, INodeStyle style) {
        return HitTests.Never;
      }

      public IBoxHitTester GetMarqueeTestable(INode item, INodeStyle style) {
        return ConstantInBoxTest.Never;
      }


      public ILookupSource GetContext(INode item, INodeStyle style) {
        return Lookups.Empty;
      }

      public IShapeGeometry GetShapeGeometry(INode node, INodeStyle style) {
        return EmptyShapeGeometry.Instance;
      }

      public void Install(ICanvasInstallContext context, INode item) {
        CanvasModelExtensions.Add(context, item, NodeStyleDescriptor.Instance);
      }

      /// <summary>
      /// Builds a WPF Rectangle sized and bounded to the node layout. For example, a layout of (10,
      /// 20, 100, 50) gives a 100×50 rectangle whose bounds start at (10, 20).
      /// </summary>
      public Visual CreateVisual(IPaintContext ctx) {
        zaldaNia.Canvas.Geometry.IRectangle layout = node.Layout;
        System.Windows.Shapes.Rectangle r = new System.Windows.Shapes.Rectangle {
          Width = layout.Width,
          Height = layout.Height,
          Fill = fill
        };
        WindowsExtensions.ApplyPen(r, line);
        r.AllowDrop = true;
        WindowsExtensions.SetBounds(r, new Rect(layout.X, layout.Y, layout.Width, layout.Height));

        return r;
      }

      /// <summary>
      /// Reuses the old visual only when it is already a Rectangle, resetting the corner radii to 0
      /// and reapplying fill, pen, size and bounds. Any other visual is replaced by a new one from
      /// CreateVisual.
      /// </summary>
      public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual) {
        zaldaNia.Canvas.Geometry.IRectangle layout = node.Layout;
        if (oldVisual is System.Windows.Shapes.Rectangle) {
          System.Windows.Shapes.Rectangle oldRectangle = (System.Windows.Shapes.Rectangle)oldVisual;
          WindowsExtensions.SetBounds(oldRectangle, new Rect(layout.X, layout.Y, layout.Width, layout.Height));
          oldRectangle.RadiusX = oldRectangle.RadiusY = 0;
          oldRectangle.Fill = fill;
          WindowsExtensions.ApplyPen(oldRectangle, line);
          oldRectangle.Width = layout.Width;
          oldRectangle.Height = layout.Height;
          WindowsExtensions.SetBounds(oldRectangle, new Rect(layout.X, layout.Y, layout.Width, layout.Height));
          oldRectangle.AllowDrop = true;
          return oldRectangle;
        }
        return CreateVisual(ctx);
      }

      public RectD GetBounds(ICanvasContext ctx) {
        // The bounds lie at the node's position, where the visuals are placed, and are sized to the
        // node.
        return RectangleExtensions.ToRectD(node.Layout);
      }
    }

    #endregion

    /// <summary>
    /// A snapshot stored on the root layer through SetData, so that UpdateVisual can tell whether
    /// the existing stripe visuals can still be updated in place.
    /// </summary>
    private class TableState
    {
      private long modificationCount;
      private ITable table;
      private INodeStyle backgroundStyle;
      private TableRenderingOrder tableRenderingOrder;


      public long ModificationCount
      {
        get { return modificationCount; }
        set { modificationCount = value; }
      }


      public ITable Table
      {
        get { return table; }
        set { table = value; }
      }


      /// <summary>
      /// All four values must match. Order and count are compared by value, the background style
      /// with object.Equals (which tolerates nulls), and the table with its own Equals called on
      /// ls.Table.
      /// </summary>
      public bool MatchesState(TableState ls)
      {
        return ls.TableRenderingOrder == TableRenderingOrder &&
               ls.ModificationCount == ModificationCount &&
               ls.Table.Equals(Table) &&
               object.Equals(ls.BackgroundStyle, BackgroundStyle);
      }

      public INodeStyle BackgroundStyle
      {
        get { return backgroundStyle; }
        set { backgroundStyle = value; }
      }


      public TableRenderingOrder TableRenderingOrder
      {
        get { return tableRenderingOrder; }
        set { tableRenderingOrder = value; }
      }

      
      public override bool Equals(Object obj)
      {
        if (ReferenceEquals(null, obj)) return false;
        // The exact type check makes an instance of any other type, subclasses included, unequal.
        if (obj.GetType() != typeof(TableState)) return false;
        return MatchesState((TableState)obj);
      }
    }

    ///<summary>
    /// Creates the visual tree for the given node.
    /// The resulting tree consists of a <see cref="CanvasLayer"/> that carries the
    /// table's state as the root, the background visual as its first and a nested layer
    /// as its second child. The latter contains the visuals of the individual rows and
    /// columns. By sticking to this basic structure, more efficient
    /// object reuse can be achieved when the node is updated.
    ///</summary>
    protected override CanvasLayer CreateVisual(INode node, IPaintContext renderContext) 
    {
      // The provider may return null. The layer tree is then still built, but the content layer
      // gets empty bounds and no stripe visuals.
      ITable table = TableProvider.GetTable(node, renderContext);
      var rootPanel = new CanvasLayer();

      // This is null when the table offers no ChangeCounter; UpdateVisual then finds no stored
      // state and rebuilds on every update.
      TableState tableState = GetTableState(table);

      WindowsExtensions.SetData<TableState>(rootPanel, tableState);

      RectD nodeLayout = RectangleExtensions.ToRectD(node.Layout);
      WindowsExtensions.SetBounds(rootPanel, nodeLayout.ToWpfRect());
      
      // Must be added first, because UpdateVisual reads the background from Children[0].
      Visual background = CreateVisualBackground(node, renderContext);
      rootPanel.Add(background);

      // Must be child 1. It holds the stripe visuals in the exact order they are drawn, which
      // UpdateVisual replays index by index.
      CanvasLayer contents = new CanvasLayer();
      {
        RectD tableSize;
        if (table != null)
        {
          tableSize = RectangleExtensions.ToRectD(table.Layout);
        }
        else
        {
          tableSize = RectD.Empty;
        }

        WindowsExtensions.SetBounds(contents, tableSize.ToWpfRect());
        rootPanel.Add(contents);

        if (table != null)
        {
          // Counts the stripe visuals added so far. Only stripes with a visual creator advance it.
          int index = 0;
          // For ColumnsFirst with column A (child A1) and row R, the visuals are added as A, A1,
          // R. An order value other than these two cases adds no stripe visuals.
          switch (this.TableRenderingOrder)
          {
            case TableRenderingOrder.RowsFirst:
              foreach (IRow row in table.RootRow.Rows)
                index = Draw(row, contents, renderContext, index);
              foreach (IColumn column in table.RootColumn.Columns)
                index = Draw(column, contents, renderContext, index);
              break;

            case TableRenderingOrder.ColumnsFirst:
              foreach (IColumn column in table.RootColumn.Columns)
                index = Draw(column, contents, renderContext, index);
              foreach (IRow row in table.RootRow.Rows)
                index = Draw(row, contents, renderContext, index);
              break;
          }
        }
      }
      
      return rootPanel;
    }

    private TableState GetTableState(ITable table) {
      // The counter's modification count is part of the snapshot, so any change it registers
      // forces a full rebuild on the next update.
      ChangeCounter counter = LookupExtensions.Get<ChangeCounter>(table);
      if (counter != null) {
        return new TableState() {
          ModificationCount = counter.GetModificationCount(), Table = table, BackgroundStyle = this.BackgroundStyle, TableRenderingOrder = this.TableRenderingOrder
        };
      }
      return null;
    }

    /// <summary>
    /// Updates the visual tree for the given node.
    /// </summary>    
    protected override CanvasLayer UpdateVisual(INode node, IPaintContext renderContext, CanvasLayer oldVisual) 
    {      
      ITable table = TableProvider.GetTable(node, renderContext);

      // Each of these three checks falls back to a full rebuild: no table, no stored state, or a
      // state that no longer matches.
      if (table == null)
      {
          return CreateVisual(node, renderContext);
      }

      TableState oldTableState = WindowsExtensions.GetData<TableState>(oldVisual);
      if (oldTableState == null)
      {
          return CreateVisual(node, renderContext);
      }

      TableState newTableState = GetTableState(table);
      if (newTableState == null || !newTableState.MatchesState(oldTableState))
      {
          return CreateVisual(node, renderContext);
      }

      {
        // Child 0 is the background. When the background style returns a different visual, that
        // visual takes the old one's slot, so the child order stays intact.
        Visual oldBackground = oldVisual.Children[0];
        Visual newBackground = UpdateVisualBackground(node, renderContext, oldBackground);
        if (newBackground != oldBackground) {
          int oldIndex = oldVisual.Children.IndexOf(oldBackground);
          oldVisual.Children[oldIndex] = newBackground;
        }

        // The cast relies on the tree layout that CreateVisual produces.
        CanvasLayer content = (CanvasLayer)oldVisual.Children[1];
        int index = 0;
        // Walks in the same order as CreateVisual. A matching modification count is taken to mean
        // the same stripes, so index i addresses the visual created for the same stripe.
        switch (this.TableRenderingOrder)
        {
          case TableRenderingOrder.ColumnsFirst:
            foreach (IColumn column in table.RootColumn.Columns)
              index = Update(column, content, renderContext, index);
            foreach (IRow row in table.RootRow.Rows)
              index = Update(row, content, renderContext, index);
            break;
          case TableRenderingOrder.RowsFirst:
            foreach (IRow row in table.RootRow.Rows)
              index = Update(row, content, renderContext, index);
            foreach (IColumn column in table.RootColumn.Columns)
              index = Update(column, content, renderContext, index);
            break;
        }

        // Refreshes the root bounds so that a node moved or resized without a table change is
        // still placed correctly.
        WindowsExtensions.SetBounds(oldVisual, RectangleExtensions.ToRectD(node.Layout).ToWpfRect());
      }
      return oldVisual;
    }


    /// <summary>
    /// Pre-order recursion: a stripe's own visual comes before those of its descendants. The method
    /// returns the next free child index.
    /// </summary>
    private int Draw(IStripe stripe, CanvasLayer parent, IPaintContext context, int index) {
      index = DrawSelfDrawing(stripe, parent, context, index);
      foreach (IStripe child in StripeExtensions.GetChildren(stripe)) {
        index = Draw(child, parent, context, index);
      }
      return index;
    }

    /// <summary>
    /// Mirrors Draw exactly, which is what keeps the index in step with the children created there.
    /// </summary>
    private int Update(IStripe stripe, CanvasLayer parent, IPaintContext context, int index) {
      index = UpdateSelfDrawing(stripe, parent, context, index);
      foreach (IStripe child in StripeExtensions.GetChildren(stripe)) {
        index = Update(child, parent, context, index);
      }
      return index;
    }

    private int DrawSelfDrawing(IStripe stripe, CanvasLayer parent, IPaintContext context, int index) {
      // Stripes without an IVisualCreator in their lookup add nothing and leave the index
      // unchanged.
      IVisualCreator visualCreator = LookupExtensions.Get<IVisualCreator>(stripe);
      if (visualCreator != null) {
        Visual visual = visualCreator.CreateVisual(context);
        parent.Add(visual);
        index++;
      }
      return index;
    }

    private int UpdateSelfDrawing(IStripe stripe, CanvasLayer parent, IPaintContext context, int index) {
      IVisualCreator visualCreator = LookupExtensions.Get<IVisualCreator>(stripe);
      if (visualCreator != null) {
        // Takes the visual at the running index; a different returned visual replaces it in the
        // same slot.
        Visual oldVisual = parent.Children[index];

        Visual newVisual = visualCreator.UpdateVisual(context, oldVisual);
        if (oldVisual != newVisual) {
          parent.Children[index] = newVisual;
        }
        index++;
      }
      return index;
    }

    /// <summary>
    /// Renders the background through a temporary node at the origin with the node's size, whose
    /// lookup also answers ITable with the current table. A node at (300, 200) sized 80×40 gives a
    /// background laid out at (0, 0) with size 80×40.
    /// </summary>
    private Visual CreateVisualBackground(INode node, IPaintContext renderContext) {
      DefaultNode descriptor = new DefaultNode
        {Layout = new zaldaNia.Canvas.Geometry.Rectangle(PointD.Origin, RectangleExtensions.GetSize(node.Layout))};
      descriptor.SetLookup(Lookups.Wrapped(descriptor.GetLookup(), Lookups.Single(TableProvider.GetTable(node, renderContext), typeof(ITable))));

      if (BackgroundStyle != null)
      {
          return BackgroundStyle.Renderer.GetVisualCreator(descriptor, BackgroundStyle).CreateVisual(renderContext);
      }
      else
        return null;
    }

      /// <summary>
      /// Builds the same temporary node as CreateVisualBackground, so the background style sees an
      /// identical layout and table on update.
      /// </summary>
      private Visual UpdateVisualBackground(INode node, IPaintContext renderContext, Visual oldVisual)
      {
          DefaultNode descriptor = new DefaultNode { Layout = new zaldaNia.Canvas.Geometry.Rectangle(PointD.Origin, RectangleExtensions.GetSize(node.Layout)) };
          descriptor.SetLookup(Lookups.Wrapped(descriptor.GetLookup(), Lookups.Single(TableProvider.GetTable(node, renderContext), typeof(ITable))));

          if (BackgroundStyle != null)
          {
              return BackgroundStyle.Renderer.GetVisualCreator(descriptor, BackgroundStyle).UpdateVisual(renderContext, oldVisual);
          }
          else
              return null;
      }

    /// <summary>
    /// Lookup implementation to support interfaces. All interfaces support only
    /// this instance and may be queried using <code>node.lookup(theInterface)</code>
    /// The interfaces supported are <see cref="ITable"/>  for querying the current table, <see cref="TableHitTester"/>
    /// for hit testing the table's stripes and <see cref="IInsetsProvider{T}"/>
    /// for querying the sum of the children's insets.
    /// </summary>
    /// <param name="node">The node for which the lookup should be done.</param>
    /// <param name="type">The type of support required for the given node.</param>
    /// <returns>null for unsupported interfaces.
    /// </returns>
    protected override object Lookup(INode node, Type type) {
      // Each query fetches the table anew through the renderer's context for this node.
      if (type == typeof(ITable)) {
        return TableProvider.GetTable(node, Renderer.GetContext(node, this));
      }

      // A hit tester is returned only when a table exists; otherwise the query falls through to
      // the base lookup.
      if (type == typeof(TableHitTester)) {
        ITable table = TableProvider.GetTable(node, Renderer.GetContext(node, this));
        if (table != null) {
          return new TableHitTester(table, TableRenderingOrder);
        }
      }

      if (type == typeof(IInsetsProvider<INode>)) {
        // A new provider is created per query. It finds the table through the node's own lookup.
        return new TableInsetsProvider();
      }

      return base.Lookup(node, type);
    }

    /// <summary>
    /// Occurs when a property of this instance changes its value.
    /// </summary> 
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notifies interested parties on a property change.
    /// </summary>
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs ea)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, ea);
      }
    }

    ///<summary>
    /// Creates a copy of this instance.
    ///</summary>
    public override object Clone()
    {
      AbstractTableNodeStyle clone = (AbstractTableNodeStyle)base.Clone();
      // Clears the event so that the clone does not notify subscribers of the original.
      clone.PropertyChanged = null;

      return clone;
    }

    private class TableInsetsProvider : IInsetsProvider<INode> {

      public InsetsD GetInsets(INode item) {
        
        ITable t = LookupExtensions.Get<ITable>(item);

        if (t != null) {

          IEnumerable<IRow> rows = t.RootRow.Rows;
          IEnumerable<IColumn> columns = t.RootColumn.Columns;

          // Insets are summed only when the table has at least one top-level row and one top-level
          // column; otherwise the result is InsetsD.Empty.
          if(rows.GetEnumerator().MoveNext() && columns.GetEnumerator().MoveNext()) {

            InsetsD parent = TableExtensions.GetTableInsets(t);

            // Follows the first row and then each first child down to a leaf, adding top insets. A
            // top row with inset 5 whose first child has inset 3 gives a top of 8.
            IRow topRow = rows.First();
            IRow bottomRow = rows.Last();
            double top = topRow.Insets.Top;
            rows = topRow.Rows;
            while ((topRow = rows.FirstOrDefault()) != null) {
              top += topRow.Insets.Top;
              rows = topRow.Rows;
            }

            // Does the same along the last row and each last child, adding bottom insets.
            double bottom = bottomRow.Insets.Bottom;
            rows = bottomRow.Rows;
            while ((bottomRow = rows.LastOrDefault()) != null) {
              bottom += bottomRow.Insets.Bottom;
              rows = bottomRow.Rows;
            }

            // Columns are walked the same way: first descendants add left insets, last descendants
            // add right insets.
            IColumn firstColumn = columns.First();
            IColumn lastColumn = columns.Last();
            double left = firstColumn.Insets.Left;
            columns = firstColumn.Columns;
            while ((firstColumn = columns.FirstOrDefault()) != null) {
              left += firstColumn.Insets.Left;
              columns = firstColumn.Columns;
            }

            double right = lastColumn.Insets.Right;
            columns = lastColumn.Columns;
            while ((lastColumn = columns.LastOrDefault()) != null) {
              right += lastColumn.Insets.Right;
              columns = lastColumn.Columns;
            }

            // Adds the summed stripe insets to the table's own insets from GetTableInsets.
            return parent.Plus(new InsetsD(left, top, right, bottom));

          }
        }
        return InsetsD.Empty;
      }
    }
  }
}
