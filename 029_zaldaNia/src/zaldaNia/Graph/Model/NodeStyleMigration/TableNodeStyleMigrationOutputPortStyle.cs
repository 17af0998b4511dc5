/*
 * Renders and hit-tests nodes whose style is a TableNodeStyle. Each Get* factory method stores the
 * node and style in shared fields and returns this same instance, so later calls on it (bounds,
 * hit tests, visuals) act on whichever node the most recent factory call set. A visual is a group
 * holding the background style's visual, followed by a nested group with one visual per table
 * stripe (rows and columns, walked recursively) in the order the style chooses. UpdateVisual
 * reuses that tree only when a cached CreationInfo (table revision, table, background style,
 * order) still matches, and rebuilds it otherwise. Background visuals come from a reused
 * SimpleNode that borrows the node's size, tag, labels and ports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;

namespace zaldaNia.Graph.Model.NodeStyleMigration
{
  /// <summary>
  /// Instances are stateful and not tied to one node: the Node and Style fields are overwritten by
  /// every factory call and by nothing else, so one instance serves many nodes one after another.
  /// </summary>
  public class TableNodeStyleMigrationOutputPortStyle : INodeStyleRenderer, IShapeGeometry, IBoundsProvider, IVisibilityTestable, IMarqueeTestable, IHitTestable, ILookup, IVisualCreator
  {
    Styles.TableNodeStyle style;
    INode node;
    SimpleNode renderingContextNode;

    protected Styles.TableNodeStyle Style
    {
      get => style;
      set => style = value;
    }

    protected INode Node
    {
      get => node;
      set => node = value;
    }

    /// <summary>
    /// Empty hook run after Node and Style are set in most factories and in Lookup.
    /// GetVisibilityTestable and GetContext do not call it.
    /// </summary>
    protected virtual void UpdateCopies()
    {
    }

    /// <summary>
    /// A style that is not a TableNodeStyle gets the shared void creator, and this instance's
    /// fields are left untouched.
    /// </summary>
    public virtual IVisualCreator GetVisualCreator(INode node, INodeStyle style)
    {
      if (style is Styles.TableNodeStyle tableStyle)
      {
        Style = tableStyle;
        Node = node;
        UpdateCopies();
        return this;
      }
      return VoidVisualCreator.Instance;
    }

    public virtual IBoundsProvider GetBoundsProvider(INode node, INodeStyle style)
    {
      if (style is Styles.TableNodeStyle tableStyle)
      {
        Style = tableStyle;
        Node = node;
        UpdateCopies();
        return this;
      }
      return BoundsProviders.Empty;
    }

    public virtual IHitTestable GetHitTestable(INode node, INodeStyle style)
    {
      if (style is Styles.TableNodeStyle tableStyle)
      {
        Style = tableStyle;
        Node = node;
        UpdateCopies();
        return this;
      }
      return HitTestables.Never;
    }

    public virtual IMarqueeTestable GetMarqueeTestable(INode node, INodeStyle style)
    {
      if (style is Styles.TableNodeStyle tableStyle)
      {
        Style = tableStyle;
        Node = node;
        UpdateCopies();
        return this;
      }
      return MarqueeTestables.Never;
    }

    public virtual IVisibilityTestable GetVisibilityTestable(INode node, INodeStyle style)
    {
      if (style is Styles.TableNodeStyle tableStyle)
      {
        Style = tableStyle;
        Node = node;
        return this;
      }
      return VisibilityTestables.Never;
    }

    public virtual IShapeGeometry GetShapeGeometry(INode node, INodeStyle style)
    {
      if (style is Styles.TableNodeStyle tableStyle)
      {
        Style = tableStyle;
        Node = node;
        UpdateCopies();
        return this;
      }
      return Styles.VoidShapeGeometry.Instance;
    }

    public virtual ILookup GetContext(INode node, INodeStyle style)
    {
      if (style is Styles.TableNodeStyle tableStyle)
      {
        Style = tableStyle;
        Node = node;
        return this;
      }
      return Lookups.Empty;
    }

    /// <summary>
    /// Bounds come from the node's layout, not from the table's layout.
    /// </summary>
    public virtual RectD GetBounds(ICanvasContext context)
    {
      return Node.Layout.ToRectD();
    }

    public virtual bool IsVisible(ICanvasContext context, RectD rectangle)
    {
      return GetBounds(context).Intersects(rectangle);
    }

    /// <summary>
    /// GetOutline returns null here, so the rectangle branch is taken unless a subclass supplies an
    /// outline. Example: layout (0,0,10,10) with hit test radius 2 accepts p=(11,5).
    /// </summary>
    public virtual bool IsHit(IInputModeContext context, PointD p)
    {
      var geometry = GetOutline();
      if (geometry == null)
      {
        // The layout is grown by the hit test radius on every side before testing containment.
        var nodeBounds = Node.Layout.ToRectD().GetEnlarged(context.HitTestRadius);
        return nodeBounds.Contains(p, 0);
      }
      if (geometry.AreaContains(p))
      {
        return true;
      }
      // A point outside the filled area still hits if it lies within the hit test radius of the
      // outline path.
      return geometry.PathContains(p, context.HitTestRadius);
    }

    public virtual bool IsInBox(IInputModeContext context, RectD box)
    {
      return GetBounds(context).Intersects(box);
    }

    /// <summary>
    /// Without an outline, the line p–q is intersected with the plain layout rectangle.
    /// </summary>
    public virtual PointD? GetIntersection(PointD p, PointD q)
    {
      var outline = GetOutline();
      if (outline == null)
      {
        var bounds = Node.Layout.ToRectD();
        return bounds.FindLineIntersection(p, q);
      }

      // The result is a factor along the line from q to p, not a point.
      var outlineIntersection = outline.FindFarthestIntersection(q, p, 0.5);

      if (outlineIntersection < double.PositiveInfinity)
      {
        // The factor is turned into a point. Example: q=(0,0), p=(10,0), factor 0.4 gives (4,0). A
        // factor of infinity means no intersection, so null is returned.
        return q + outlineIntersection * (p - q);
      }
      return null;
    }

    public virtual bool IsInside(PointD location)
    {
      var outline = GetOutline();
      if (outline == null)
      {
        var nodeBounds = Node.Layout.ToRectD();
        return nodeBounds.Contains(location, 0);
      }
      return outline.AreaContains(location);
    }

    /// <summary>
    /// The outline of the object for rendering, hit test, etc.
    /// </summary>
    /// <remarks>
    /// Returns <see langword="null"/> if the shape is rectangular and corresponds to the
    /// <see cref="Node"/>'s <see cref="INode.Layout"/> bounds.
    /// </remarks>
    public virtual GeneralPath GetOutline()
    {
      return null;
    }

    protected virtual ITable GetTable()
    {
      return Style.Table;
    }

    /// <summary>
    /// Reads the field directly; it is the same value the Style property exposes.
    /// </summary>
    protected virtual Styles.TableRenderingOrder GetTableRenderingOrder()
    {
      return style.TableRenderingOrder;
    }

    protected virtual INodeStyle GetBackgroundStyle()
    {
      return style.BackgroundStyle;
    }

    public virtual Visual CreateVisual(IRenderContext context)
    {
      ITable table = GetTable();
      VisualGroup visual = new VisualGroup();
      // The creation data is cached on the group so UpdateVisual can decide whether the tree can
      // be reused.
      CreationInfo info = GetInfo(table);
      visual.SetRenderDataCache(info);
      visual.SetCanvasArrangeRect((Rect)Node.Layout.ToRectD());
      // The background must be child 0 and the stripe group child 1, because UpdateVisual reads
      // them back by those positions.
      Visual backgroundOuterVisual = CreateBackgroundVisual(context);
      visual.Add(backgroundOuterVisual);

      VisualGroup backgroundVisual = new VisualGroup();
      RectD actualLayout;
      // The stripe group is arranged to the table's layout when there is a table, and to the
      // node's layout otherwise.
      if (table != null)
      {
        actualLayout = table.Layout.ToRectD();
      }
      else
      {
        actualLayout = Node.Layout.ToRectD();
      }
      backgroundVisual.SetCanvasArrangeRect((Rect)actualLayout);
      visual.Add(backgroundVisual);

      if (table != null)
      {
        // Counts the stripe visuals added so far. Each helper returns the updated count, which
        // chains the calls together.
        int index = 0;
        Styles.TableRenderingOrder order = GetTableRenderingOrder();
        switch (order)
        {
          case Styles.TableRenderingOrder.ColumnsFirst:
            foreach (IColumn column in table.RootColumn.ChildColumns)
              index = CreateVisual(column, backgroundVisual, context, index);
            foreach (IRow row in table.RootRow.ChildRows)
              index = CreateVisual(row, backgroundVisual, context, index);
            break;
          case Styles.TableRenderingOrder.RowsFirst:
            foreach (IRow row in table.RootRow.ChildRows)
              index = CreateVisual(row, backgroundVisual, context, index);
            foreach (IColumn column in table.RootColumn.ChildColumns)
              index = CreateVisual(column, backgroundVisual, context, index);
            break;
        }
      }

      // Registers both groups so that their children can be disposed through the render context.
      context.RegisterForChildrenIfNecessary(backgroundVisual, backgroundVisual.DisposeChildren);
      context.RegisterForChildrenIfNecessary(visual, visual.DisposeChildren);
      return visual;
    }

    public virtual Visual UpdateVisual(IRenderContext context, Visual oldVisual)
    {
      ITable table = GetTable();
      VisualGroup visual = oldVisual as VisualGroup;
      // A missing table or an old visual that is not a VisualGroup cannot be patched, so the old
      // visual is dropped and a new one built.
      if (table == null || visual == null)
      {
        context.ChildVisualRemoved(oldVisual);
        return CreateVisual(context);
      }
      CreationInfo oldData = oldVisual.GetRenderDataCache<CreationInfo>();
      if (oldData == null)
      {
        context.ChildVisualRemoved(oldVisual);
        return CreateVisual(context);
      }
      CreationInfo info = GetInfo(table);
      // A null info (no table, or the table offers no IRevisionProvider) always forces a rebuild.
      // Example: a cached revision of 5 against a current revision of 6 fails Matches and
      // rebuilds.
      if (info == null || !info.Matches(oldData))
      {
        context.ChildVisualRemoved(oldVisual);
        return CreateVisual(context);
      }

      Visual oldOuterBackground = visual.Children[0];
      Visual newOuterBackground = UpdateBackgroundVisual(context, oldOuterBackground);
      // The background style may return a new visual. If so, it replaces the old one in the same
      // slot, and the old one is reported as removed.
      if (!ReferenceEquals(newOuterBackground, oldOuterBackground))
      {
        int backgroundIndex = visual.Children.IndexOf(oldOuterBackground);
        visual.Children[backgroundIndex] = newOuterBackground;
        context.ChildVisualRemoved(oldOuterBackground);
      }

      // UpdateAndRemember addresses children by position. This path therefore depends on the
      // stripe visuals arriving in the same order and number as at creation; the revision check
      // above is what allows reuse.
      VisualGroup backgroundVisual = (VisualGroup)visual.Children[1];
      int index = 0;
      Styles.TableRenderingOrder order = GetTableRenderingOrder();
      switch (order)
      {
        case Styles.TableRenderingOrder.ColumnsFirst:
          foreach (IColumn column in table.RootColumn.ChildColumns)
            index = UpdateVisual(column, backgroundVisual, context, index);
          foreach (IRow row in table.RootRow.ChildRows)
            index = UpdateVisual(row, backgroundVisual, context, index);
          break;
        case Styles.TableRenderingOrder.RowsFirst:
          foreach (IRow row in table.RootRow.ChildRows)
            index = UpdateVisual(row, backgroundVisual, context, index);
          foreach (IColumn column in table.RootColumn.ChildColumns)
            index = UpdateVisual(column, backgroundVisual, context, index);
          break;
      }

      visual.SetCanvasArrangeRect((Rect)Node.Layout.ToRectD());

      context.RegisterForChildrenIfNecessary(backgroundVisual, backgroundVisual.DisposeChildren);
      context.RegisterForChildrenIfNecessary(visual, visual.DisposeChildren);
      return visual;
    }

    /// <summary>
    /// Returns null when there is no table or no revision provider. Both cases disable reuse in
    /// UpdateVisual.
    /// </summary>
    CreationInfo GetInfo(ITable table)
    {
      if (table == null)
      {
        return null;
      }
      IRevisionProvider revisionProvider = table.Lookup<IRevisionProvider>();
      if (revisionProvider == null)
      {
        return null;
      }
      var result = new CreationInfo();
      result.Revision = revisionProvider.Revision;
      result.Table = table;
      result.BackgroundStyle = GetBackgroundStyle();
      result.RenderingOrder = GetTableRenderingOrder();
      return result;
    }

    /// <summary>
    /// Depth-first, parent before children. Example: a row R with children R1 and R2 fills slots 0,
    /// 1 and 2 in the order R, R1, R2.
    /// </summary>
    int CreateVisual(IStripe component, VisualGroup targetContainer, IRenderContext context, int index)
    {
      index = CreateAndRemember(component, targetContainer, context, index);
      foreach (IStripe child in component.GetChildren())
      {
        index = CreateVisual(child, targetContainer, context, index);
      }
      return index;
    }

    /// <summary>
    /// Walks stripes in exactly the same order as the create walk, so each stripe lands on the slot
    /// it filled before.
    /// </summary>
    int UpdateVisual(IStripe component, VisualGroup targetContainer, IRenderContext context, int index)
    {
      index = UpdateAndRemember(component, targetContainer, context, index);

      foreach (IStripe child in component.GetChildren())
      {
        index = UpdateVisual(child, targetContainer, context, index);
      }
      return index;
    }

    /// <summary>
    /// A stripe with no IVisualCreator adds nothing and does not advance the index.
    /// </summary>
    int CreateAndRemember(IStripe component, VisualGroup targetContainer, IRenderContext context, int index)
    {
      IVisualCreator creator = component.Lookup<IVisualCreator>();
      if (creator != null)
      {
        Visual newVisual = creator.CreateVisual(context);
        targetContainer.Add(newVisual);
        index++;
      }
      return index;
    }

    int UpdateAndRemember(IStripe component, VisualGroup targetContainer, IRenderContext context, int index)
    {
      IVisualCreator creator = component.Lookup<IVisualCreator>();
      if (creator != null)
      {
        // The stripe's previous visual is taken from the slot at index. If the creator returns a
        // different object, it replaces that slot in place.
        Visual oldVisual = targetContainer.Children[index];
        Visual newVisual = creator.UpdateVisual(context, oldVisual);
        if (!ReferenceEquals(oldVisual, newVisual))
        {
          targetContainer.Children[index] = newVisual;
          context.ChildVisualRemoved(oldVisual);
        }
        index++;
      }
      return index;
    }

    Visual CreateBackgroundVisual(IRenderContext context)
    {
      INodeStyle background = GetBackgroundStyle();
      if (background != null)
      {
        EnsureBackgroundContext(background);
        Visual result = background.Renderer.GetVisualCreator(renderingContextNode, background).CreateVisual(context);
        ResetBackgroundContext();
        return result;
      }
      // With no background style, null is returned and still added as child 0.
      return null;
    }

    Visual UpdateBackgroundVisual(IRenderContext context, Visual oldBackground)
    {
      INodeStyle background = GetBackgroundStyle();
      if (background != null)
      {
        EnsureBackgroundContext(background);
        Visual result = background.Renderer.GetVisualCreator(renderingContextNode, background).UpdateVisual(context, oldBackground);
        ResetBackgroundContext();
        return result;
      }
      return null;
    }

    void EnsureBackgroundContext(INodeStyle background)
    {
      if (renderingContextNode == null)
      {
        renderingContextNode = new SimpleNode
        {
          Layout = new MutableRectangle(PointD.Origin, SizeD.Empty),
        };
        renderingContextNode.LookupImplementation = Lookups.Wrapped(renderingContextNode.LookupImplementation,
          new ContextLookupChainLink(new ContextLookupCallback(BackgroundNodeLookup)));
      }

      ((MutableRectangle)renderingContextNode.Layout).Size = Node.Layout.ToSizeD();
      renderingContextNode.Tag = Node.Tag;
      renderingContextNode.Style = background;
      renderingContextNode.Labels = Node.Labels;
      renderingContextNode.Ports = Node.Ports;
    }

    void ResetBackgroundContext()
    {
      renderingContextNode.Tag = null;
      renderingContextNode.Style = Styles.VoidNodeStyle.Instance;
      renderingContextNode.Labels = ListEnumerable<ILabel>.Empty;
      renderingContextNode.Ports = ListEnumerable<IPort>.Empty;
    }

    /// <summary>
    /// Only ITable is answered; all other types yield null.
    /// </summary>
    object BackgroundNodeLookup(object owner, Type type)
    {
      if (type == typeof(ITable))
      {
        return GetTable();
      }
      return null;
    }

    /// <summary>
    /// Checks run in order: this instance first (running UpdateCopies), then the table, then a
    /// fresh lookup object, then a new insets provider.
    /// </summary>
    public virtual object Lookup(Type key)
    {
      if (key.IsInstanceOfType(this))
      {
        UpdateCopies();
        return this;
      }
      if (key == typeof(ITable))
      {
        return GetTable();
      }
      if (key == typeof(TableNodeStyleMigrationOutputPortStyleLookups))
      {
        ITable table = GetTable();
        // With no table, no lookup object is made, and the method falls through to the later
        // checks and finally null.
        if (table != null)
        {
          return new TableNodeStyleMigrationOutputPortStyleLookups(table, GetTableRenderingOrder());
        }
      }
      if (key == typeof(INodeInsetsProvider))
      {
        return new InsetsProvider();
      }
      return null;
    }

    /// <summary>
    /// Snapshot of what a visual tree was built from, stored in the tree's render data cache.
    /// </summary>
    sealed class CreationInfo
    {
      public long Revision { get; set; }

      public ITable Table { get; set; }

      public INodeStyle BackgroundStyle { get; set; }

      public Styles.TableRenderingOrder RenderingOrder { get; set; }

      public bool Matches(CreationInfo other)
      {
        // Every field must agree. The table is compared with Equals and the background style with
        // static Equals, so two null styles match.
        return other.RenderingOrder == RenderingOrder
               && other.Revision == Revision
               && other.Table.Equals(Table)
               && Equals(other.BackgroundStyle, BackgroundStyle);
      }

      public override bool Equals(object obj)
      {
        // Only an exact CreationInfo compares equal; null or any other type gives false.
        if (obj == null || obj.GetType() != typeof(CreationInfo))
        {
          return false;
        }
        return Matches((CreationInfo)obj);
      }
    }

    /// <summary>
    /// Computes node insets from the table's outermost stripes, and adds them to the table's own
    /// accumulated insets.
    /// </summary>
    sealed class InsetsProvider : INodeInsetsProvider
    {
      public InsetsD GetInsets(INode node)
      {
        // The table is looked up on the node passed in, not taken from the enclosing style.
        ITable table = node.Lookup<ITable>();
        if (table != null)
        {
          IEnumerable<IRow> rows = table.RootRow.ChildRows;
          IEnumerable<IColumn> columns = table.RootColumn.ChildColumns;
          // Both rows and columns must be present; otherwise the insets are empty.
          if (rows.Any() && columns.Any())
          {
            InsetsD tableInsets = table.GetAccumulatedInsets();

            IRow firstRow = rows.First();
            IRow lastRow = rows.Last();
            // Follows the first child at each level down from the first top-level row, summing top
            // insets. Example: top insets of 5 and then 3, with no deeper child, give top = 8.
            double top = firstRow.Insets.Top;
            IEnumerable<IRow> childRows = firstRow.ChildRows;
            while ((firstRow = childRows.FirstOrDefault()) != null)
            {
              top += firstRow.Insets.Top;
              childRows = firstRow.ChildRows;
            }
            // The same descent through last children builds the bottom inset, and the column loops
            // below do likewise for left and right.
            double bottom = lastRow.Insets.Bottom;
            childRows = lastRow.ChildRows;
            while ((lastRow = childRows.LastOrDefault()) != null)
            {
              bottom += lastRow.Insets.Bottom;
              childRows = lastRow.ChildRows;
            }

            IColumn firstColumn = columns.First();
            IColumn lastColumn = columns.Last();
            double left = firstColumn.Insets.Left;
            IEnumerable<IColumn> childColumns = firstColumn.ChildColumns;
            while ((firstColumn = childColumns.FirstOrDefault()) != null)
            {
              left += firstColumn.Insets.Left;
              childColumns = firstColumn.ChildColumns;
            }
            double right = lastColumn.Insets.Right;
            childColumns = lastColumn.ChildColumns;
            while ((lastColumn = childColumns.LastOrDefault()) != null)
            {
              right += lastColumn.Insets.Right;
              childColumns = lastColumn.ChildColumns;
            }

            // The table's accumulated insets are enlarged by the four stripe sums.
            return tableInsets.GetEnlarged(new InsetsD(left, top, right, bottom));
          }
        }
        return InsetsD.Empty;
      }
    }
  }
}
