using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Defines methods to easily deal with stripes of tables.
  /// </summary>
  public static class StripeExtensions
  {
    /// <summary>
    /// distance for comparison
    /// </summary>
    private const double epsilon = 0.001;

    #region general helper

    /// <summary>
    /// Tests whether the passed row has no owner and is the root stripe of a table.
    /// </summary>
    internal static bool IsRoot(this IRow row)
    {
      // A stripe with a null owner that is not a table's root stripe counts as detached, not as a
      // root.
      return row.Owner == null && row is DefaultTable.IRootStripe;
    }

    /// <summary>
    /// Tests whether the passed column has no owner and is the root stripe of a table.
    /// </summary>
    internal static bool IsRoot(this IColumn column)
    {
      return column.Owner == null && column is DefaultTable.IRootStripe;
    }

    /// <summary>
    /// Returns the left inset of a row or the top inset of a column.
    /// </summary>
    internal static double GetLeadingInset(this IStripe stripe)
    {
      // Rows run horizontally, so their leading edge is the left one; columns run vertically and
      // lead at the top. Any other stripe gets 0.
      return stripe is IRow ? stripe.Insets.Left : (stripe is IColumn ? stripe.Insets.Top : 0);
    }

    /// <summary>
    /// Returns the right inset of a row or the bottom inset of a column.
    /// </summary>
    internal static double GetTrailingInset(this IStripe stripe)
    {
      return stripe is IRow ? stripe.Insets.Right : (stripe is IColumn ? stripe.Insets.Bottom : 0);
    }

    /// <summary>
    /// Returns the top inset of a row or the left inset of a column.
    /// </summary>
    internal static double GetCrossStartInset(this IStripe stripe)
    {
      // Cross insets are the pair across the run direction, the top and bottom of a row or the
      // left and right of a column.
      return stripe is IRow ? stripe.Insets.Top : (stripe is IColumn ? stripe.Insets.Left : 0);
    }

    /// <summary>
    /// Returns the bottom inset of a row or the right inset of a column.
    /// </summary>
    internal static double GetCrossEndInset(this IStripe stripe)
    {
      return stripe is IRow ? stripe.Insets.Bottom : (stripe is IColumn ? stripe.Insets.Right : 0);
    }

    /// <summary>
    /// Tests whether the passed stripe is the root stripe, i.e. whether it has no owner stripe and is supposed to hold the table.
    /// </summary>
    /// <remarks>Stripes that are neither rows nor columns are considered root stripes.</remarks>
    public static bool IsRootStripe(this IStripe stripe)
    {
      // A stripe that is neither a row nor a column has no owner to check, so it is always treated
      // as a root.
      if (stripe is IRow)
      {
        return IsRoot((IRow)stripe);
      }
      if (stripe is IColumn)
      {
        return IsRoot((IColumn)stripe);
      }
      return true;
    }

    /// <summary>
    /// Returns the index of the given stripe according to its parent. 
    /// </summary>
    public static int GetIndex([NotNull] this IStripe stripe)
    {
      // Children are compared by reference, so a stripe not found among its parent's children
      // yields -1 rather than an exception.
      IStripe parent = stripe.GetParent();
      if (parent != null)
      {
        var children = parent.GetChildren();
        int i = 0;
        foreach (IStripe child in children)
        {
          if (child == stripe)
          {
            return i;
          }
          i++;
        }
      }
      else
      {
        // Root and detached stripes have no parent and therefore no index.
        throw new ArgumentException("Can't determine index of a table item without a parent");
      }
      return -1;
    }

    /// <summary>
    /// Returns the minimum size of this table item. This value is either the sum of the horizontal/vertical insets of the stripes,
    /// or the value of the MinimumSize property, depending on which value is larger.
    /// </summary>
    /// <param name="item">the item</param>
    /// <returns>the minimum size of the stripe</returns>
    public static double GetEffectiveMinimumSize(this IStripe item)
    {
      // Minimum size can never drop below the insets across the stripe. For example, a column with
      // MinimumSize 10 and left and right insets of 8 each gives 16.
      if (item is IColumn)
      {
        var column = (IColumn)item;
        return Math.Max(column.MinimumSize, column.Insets.HorizontalInsets);
      }
      if (item is IRow)
      {
        var row = (IRow)item;
        return Math.Max(row.MinimumSize, row.Insets.VerticalInsets);
      }
      return item.MinimumSize;
    }

    /// <summary>
    /// Returns a enumerable of child stripes.
    /// </summary>
    /// <param name="stripe">the stripe</param>
    /// <returns>the child stripes</returns>
    [NotNull]
    public static IEnumerable<IStripe> GetChildren([NotNull] this IStripe stripe)
    {
      if (stripe is IRow)
      {
        // The wrapper exposes the typed child collection as IStripe; other stripe kinds get a
        // shared empty sequence.
        return new CovariantEnumerable<IRow, IStripe>(((IRow)stripe).Rows);
      }
      if (stripe is IColumn)
      {
        return new CovariantEnumerable<IColumn, IStripe>(((IColumn)stripe).Columns);
      }
      return EmptyEnumerable<IStripe>.Instance;
    }

    /// <summary>
    /// Returns the parent stripe.
    /// </summary>
    /// <returns>the parent stripe. If no parent is available, null is returned.</returns>
    [CanBeNull]
    public static IStripe GetParent([NotNull] this IStripe stripe)
    {
      if (stripe is IRow)
      {
        return ((IRow)stripe).Owner;
      }
      if (stripe is IColumn)
      {
        return ((IColumn)stripe).Owner;
      }
      return null;
    }

    /// <summary>
    /// Returns the rows of the owner of this row, including the row itself.
    /// </summary>
    internal static IEnumerable<IRow> GetRows(this IRow row)
    {
      // The owner is not checked for null, so calling this on a root row fails.
      IRow owner = row.Owner;
      return owner.Rows;
    }

    /// <summary>
    /// Returns the columns of the owner of this column, including the column itself.
    /// </summary>
    internal static IEnumerable<IColumn> GetColumns(this IColumn column)
    {
      IColumn owner = column.Owner;
      return owner.Columns;
    }

    /// <summary>
    /// Returns the child stripes of the owner of this stripe, including the stripe itself.
    /// </summary>
    internal static IEnumerable<IStripe> GetDirectChildren(this IStripe stripe)
    {
      if (stripe is IRow)
      {
        // These are the stripe's siblings plus itself, not its own children; a root stripe has no
        // owner and fails here.
        return new CovariantEnumerable<IRow, IStripe>(((IRow)stripe).GetRows());
      }
      if (stripe is IColumn)
      {
        return new CovariantEnumerable<IColumn, IStripe>(((IColumn)stripe).GetColumns());
      }
      return EmptyEnumerable<IStripe>.Instance;
    }

    /// <summary>
    /// Returns all leaf rows below the root of this row.
    /// </summary>
    internal static IEnumerable<IRow> GetRootLeafRows(this IRow row)
    {
      // FindRoot may return null for a detached tree, and GetLeafRows then fails.
      return GetLeafRows(FindRoot(row));
    }

    /// <summary>
    /// Returns all leaf columns below the root of this column.
    /// </summary>
    internal static IEnumerable<IColumn> GetRootLeafColumns(this IColumn column)
    {
      return GetLeafColumns(FindRoot(column));
    }

    /// <summary>
    /// Returns all leaf stripes below the root of this stripe.
    /// </summary>
    internal static IEnumerable<IStripe> GetRootLeaves(this IStripe stripe)
    {
      if (stripe is IRow)
      {
        return new CovariantEnumerable<IRow, IStripe>(((IRow)stripe).GetRootLeafRows());
      }
      if (stripe is IColumn)
      {
        return new CovariantEnumerable<IColumn, IStripe>(((IColumn)stripe).GetRootLeafColumns());
      }
      return EmptyEnumerable<IStripe>.Instance;
    }

    /// <summary>
    /// Returns the root of this row, or null if the topmost row is no root stripe.
    /// </summary>
    internal static IRow FindRoot(this IRow row)
    {
      IRow result = row;
      IRow parent = row.Owner;
      // The loop climbs to the topmost ancestor. That ancestor is returned only if it really is a
      // table root.
      while (parent != null)
      {
        result = parent;
        parent = parent.Owner;
      }
      if (IsRoot(result))
      {
        return result;
      }
      return null;
    }

    /// <summary>
    /// Returns the root of this column, or null if the topmost column is no root stripe.
    /// </summary>
    internal static IColumn FindRoot(this IColumn column)
    {
      IColumn result = column;
      var parent = column.Owner;
      while (parent != null)
      {
        result = parent;
        parent = parent.Owner;
      }
      if (IsRoot(result))
      {
        return result;
      }
      return null;
    }

    /// <summary>
    /// Returns the root stripe of this stripe.
    /// </summary>
    /// <returns>the root stripe, or null if none could be found.</returns>
    [CanBeNull]
    public static IStripe GetRoot([NotNull] this IStripe stripe)
    {
      if(stripe is IRow)
      {
        return ((IRow)stripe).FindRoot();
      }
      else if(stripe is IColumn)
      {
        return ((IColumn)stripe).FindRoot();
      }
      return null;
    }

    /// <summary>
    /// Sets the parent stripe of a table item at the given index, if both are of the same kind.
    /// </summary>
    internal static void SetParentAt(this IStripe stripe, IStripe parent, int index)
    {
      // The parent is only changed when the stripe and the parent are of the same kind and the
      // stripe belongs to a table; otherwise the call does nothing.
      ITable table = stripe.Table;
      if (stripe is IColumn)
      {
        if (parent is IColumn)
        {
          if (table != null)
          {
            table.SetParent((IColumn)stripe, (IColumn)parent, index);
          }
        }
      }
      else if (stripe is IRow)
      {
        if (parent is IRow)
        {
          if (table != null)
          {
            table.SetParent((IRow)stripe, (IRow)parent, index);
          }
        }
      }
    }

    /// <summary>
    /// Returns all leaf stripes below this stripe.
    /// </summary>
    [NotNull]
    public static IEnumerable<IStripe> GetLeaves([NotNull] this IStripe stripe)
    {
      if (stripe is IRow)
      {
        return new CovariantEnumerable<IRow, IStripe>(GetLeafRows((IRow)stripe));
      }
      if (stripe is IColumn)
      {
        return new CovariantEnumerable<IColumn, IStripe>(GetLeafColumns((IColumn)stripe));
      }
      return EmptyEnumerable<IStripe>.Instance;
    }

    /// <summary>
    /// Returns all leaf rows below this row.
    /// </summary>
    internal static IEnumerable<IRow> GetLeafRows(this IRow row)
    {
      var result = new List<IRow>();
      // The walk is depth-first in child order, so the leaves come out in visual order. A stripe
      // without children returns an empty list, not itself.
      foreach (IRow child in row.Rows)
      {
        // determine if the child has children
        bool hasChildren = child.Rows.GetEnumerator().MoveNext();
        if (hasChildren)
        {
          result.AddRange(GetLeafRows(child));
        }
        else
        {
          result.Add(child);
        }
      }
      return result;
    }

    /// <summary>
    /// Returns all rows below this row.
    /// </summary>
    internal static IEnumerable<IRow> GetAllRows(this IRow row)
    {
      var result = new List<IRow>();
      var todo = new List<IRow>();
      todo.AddRange(row.Rows);
      while (todo.Count > 0)
      {
        // The list is used as a stack. The result has every descendant, inner ones included, in
        // depth-first order but not in visual order; the stripe itself is not included.
        var current = todo[todo.Count - 1];
        todo.RemoveAt(todo.Count - 1);
        result.Add(current);
        var children = current.Rows;
        if(children.GetEnumerator().MoveNext())
        {
          todo.AddRange(children);
        }
      }
      return result;
    }

    /// <summary>
    /// Returns all columns below this column.
    /// </summary>
    internal static IEnumerable<IColumn> GetAllColumns(this IColumn column)
    {
      var result = new List<IColumn>();
      var todo = new List<IColumn>();
      todo.AddRange(column.Columns);
      while (todo.Count > 0)
      {
        var current = todo[todo.Count - 1];
        todo.RemoveAt(todo.Count - 1);
        result.Add(current);
        var children = current.Columns;
        if (children.GetEnumerator().MoveNext())
        {
          todo.AddRange(children);
        }
      }
      return result;
    }

    /// <summary>
    /// Returns all stripes below this stripe.
    /// </summary>
    [NotNull]
    public static IEnumerable<IStripe> GetAllDescendants([NotNull] this IStripe stripe)
    {
      if (stripe is IRow)
      {
        return new CovariantEnumerable<IRow, IStripe>(GetAllRows((IRow)stripe));
      }
      if (stripe is IColumn)
      {
        return new CovariantEnumerable<IColumn, IStripe>(GetAllColumns((IColumn)stripe));
      }
      return EmptyEnumerable<IStripe>.Instance;
    }

    /// <summary>
    /// Returns all leaf columns below this column.
    /// </summary>
    internal static IEnumerable<IColumn> GetLeafColumns(this IColumn column)
    {
      var result = new List<IColumn>();
      foreach (IColumn child in column.Columns)
      {
        // determine if the child has children
        bool hasChildren = child.Columns.GetEnumerator().MoveNext();
        if (hasChildren)
        {
          result.AddRange(GetLeafColumns(child));
        }
        else
        {
          result.Add(child);
        }
      }
      return result;
    }

    /// <summary>
    /// Determines whether a stripe is the given stripe itself or one of its descendants in the tree of the table.
    /// </summary>
    internal static bool IsDescendantOrSelf(this IStripe ancestor, IStripe stripe)
    {
      // The check walks up from the stripe, so its cost grows with the depth of the stripe rather
      // than the size of the subtree.
      if (!ReferenceEquals(ancestor, stripe))
      {
        stripe = stripe.GetParent();
        while (stripe != null)
        {
          if (ReferenceEquals(stripe, ancestor))
          {
            return true;
          }
          stripe = stripe.GetParent();
        }
        return false;
      }
      return true;
    }

    /// <summary>
    /// Gets a rectangle for a specific table item.
    /// </summary>
    /// <param name="item">the item</param>
    /// <param name="context">the context</param>
    /// <returns>the bounds</returns>
    internal static RectD GetBoundsInCanvas([NotNull] this IStripe item, [NotNull] IInputModeContext context)
    {
      // A bounds provider found by lookup overrides the stripe layout. It gets a null canvas
      // context when there is no canvas control.
      IBoundsProvider boundsProvider = LookupExtensions.Get<IBoundsProvider>(item);
      if (boundsProvider != null)
      {
        return boundsProvider.GetBounds(context.CanvasControl != null ? context.CanvasControl.Context : null);
      }
      return RectangleExtensions.ToRectD(item.Layout);
    }

    /// <summary>
    /// Gets a rectangle for a specific table item relative to a node.
    /// </summary>
    /// <param name="item">the item</param>
    /// <param name="node">the node</param>
    /// <param name="context">the context</param>
    /// <returns>the bounds</returns>
    internal static RectD GetBoundsRelativeTo([NotNull] this IStripe item, [NotNull] INode node, IInputModeContext context)
    {
      // Stripe layouts are relative to the node, so adding the node location gives canvas
      // coordinates.
      return GetBoundsInCanvas(item, context).
        Translate(RectangleExtensions.GetLocation(node.Layout));
    }

    /// <summary>
    /// Gets a rectangle for a specific table item relative to a node.
    /// </summary>
    /// <param name="item">the item</param>
    /// <param name="owner">the node</param>
    /// <returns>the bounds</returns>
    public static RectD GetRelativeBounds([NotNull] this IStripe item, [NotNull] INode owner)
    {
      return RectangleExtensions.ToRectD(item.Layout).Translate(RectangleExtensions.GetLocation(owner.Layout));
    }

    /// <summary>
    /// Collects the nodes inside the given table items and the bends of the edges at the collected nodes that lie inside the table items.
    /// </summary>
    internal static void CollectIntersectingItems(IInputModeContext context, IEnumerable<IStripe> stripes, System.Collections.Generic.HashSet<INode> nodes, System.Collections.Generic.HashSet<IBend> bends, INode node)
    {
      // The union starts from an empty rectangle, so the result covers exactly the given stripes;
      // with no stripes it stays empty and nothing inside counts.
      var layout = new Rectangle(RectD.Empty);
      foreach (IStripe stripe in stripes)
      {
        RectangleExtensions.SetToUnion(layout, layout, stripe.GetBoundsRelativeTo(node, context));
      }
      RectD rect = RectangleExtensions.ToRectD(layout);
      IGroupingSupport groupedGraph = GroupNodeExtensions.GetGroupedGraph(context);
      if (groupedGraph != null)
      {
        IHierarchy<INode> hierarchy = groupedGraph.Hierarchy;
        foreach (INode descendant in HierarchyExtensions.GetDescendants<INode>(hierarchy, node))
        {
          var descendantLayout = descendant.Layout;
          bool inside;
          // A leaf node counts when its center lies inside the union. A group node must lie
          // entirely inside, checked at its top-left and bottom-right corners. Both tests use the
          // epsilon tolerance.
          if (hierarchy.IsLeaf(descendant))
          {
            inside = rect.Contains(RectangleExtensions.GetCenterPoint(descendantLayout), epsilon);
          }
          else
          {
            inside = rect.Contains(RectangleExtensions.GetLocation(descendantLayout), epsilon)
                     && rect.Contains(RectangleExtensions.GetBottomRight(descendantLayout), epsilon);
          }
          if (inside)
          {
            nodes.Add(descendant);
          }
        }
      }
      // Nodes already in the passed set also contribute bends, not only the nodes added here.
      // Bends are tested without epsilon.
      foreach (INode current in nodes)
      {
        foreach (IEdge edge in GraphExtensions.GetGraph(context).GetAdjacentEdges(current, EdgeDirections.All))
        {
          foreach (IBend bend in edge.Bends)
          {
            if (RectangleExtensions.Contains(rect, bend.Location))
            {
              bends.Add(bend);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the insets of a stripe. The given insets may be enlarged according to the insets of the table.
    /// </summary>
    /// <returns>the new inset around a stripe</returns>
    public static InsetsD ComputeRequiredInsets(this IStripe stripe)
    {
      ITable table = stripe.Table;
      // Each side becomes the larger of the stripe inset and whatever the table inset leaves over
      // after the stripe's distance from the table edge. For example, a table left inset of 20
      // with the stripe 5 from the left edge and a stripe inset of 10 gives max(10, 15) = 15.
      InsetsD storedInsets = TableExtensions.GetTableInsets(table);
      RectD tableBounds = RectangleExtensions.ToRectD(table.Layout);
      RectD itemBounds = RectangleExtensions.ToRectD(stripe.Layout);
      InsetsD insets = stripe.Insets;
      double left = Math.Max(insets.Left, storedInsets.Left - (itemBounds.MinX - tableBounds.MinX));
      double right = Math.Max(insets.Right, storedInsets.Right - (tableBounds.MaxX - itemBounds.MaxX));
      double top = Math.Max(insets.Top, storedInsets.Top - (itemBounds.MinY - tableBounds.MinY));
      double bottom = Math.Max(insets.Bottom, storedInsets.Bottom - (tableBounds.MaxY - itemBounds.MaxY));
      return new InsetsD(left, top, right, bottom);
    }

    /// <summary>
    /// Computes the current amount of pixels an item provides.
    /// </summary>
    /// <returns>the amount of pixels</returns>
    public static double GetRequiredSize(this IStripe stripe)
    {
      if(stripe is IColumn)
      {
        return GetRequiredWidth((IColumn)stripe);
      }
      else if(stripe is IRow)
      {
        return GetRequiredHeight((IRow)stripe);
      }
      // -1 marks a stripe that is neither a row nor a column.
      return -1;
    }

    /// <summary>
    /// Computes the current amount of pixels a row provides. This is the sum of the sizes of the child rows plus the vertical insets,
    /// or the size of the row if it has no children.
    /// </summary>
    /// <param name="row">a row</param>
    /// <returns>the amount of pixels of the row</returns>
    internal static double GetRequiredHeight(this IRow row)
    {
      IEnumerator<IRow> enumerator = row.Rows.GetEnumerator();
      if (enumerator.MoveNext())
      {
        // For example, children of height 30 and 40 with top and bottom insets of 5 give 30 + 40 +
        // 10 = 80. Inner children add their own insets recursively.
        double result = GetRequiredHeight(enumerator.Current);
        while (enumerator.MoveNext())
        {
          result += GetRequiredHeight(enumerator.Current);
        }
        return result + row.Insets.VerticalInsets;
      }
      else
      {
        // A leaf row reports its stored size, so the insets are added only at inner levels.
        return row.Size;
      }
    }

    /// <summary>
    /// Computes the current amount of pixels a column provides. This is the sum of the sizes of the child columns plus the horizontal insets,
    /// or the size of the column if it has no children.
    /// </summary>
    /// <param name="column">a column</param>
    /// <returns>the amount of pixels of the column</returns>
    internal static double GetRequiredWidth(this IColumn column)
    {
      IEnumerator<IColumn> enumerator = column.Columns.GetEnumerator();
      if (enumerator.MoveNext())
      {
        double result = GetRequiredWidth(enumerator.Current);
        while (enumerator.MoveNext())
        {
          result += GetRequiredWidth(enumerator.Current);
        }
        return result + column.Insets.HorizontalInsets;
      }
      else
      {
        // A leaf column reports its stored size, so the insets are added only at inner levels.
        return column.Size;
      }
    }
    #endregion
  }
}
