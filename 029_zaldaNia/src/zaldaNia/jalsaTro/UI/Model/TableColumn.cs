using System.Collections.Generic;
using System.Linq;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A column of a <see cref="DefaultTable"/>, made by the table (<see cref="ITable.AddColumn"/>).
  /// </summary>
  public class TableColumn : TableStripe, IColumn
  {
    /// <summary>The column that holds this one; the table's root column for a top-level column.</summary>
    public IColumn Owner
    {
      get { return OwnerStripe as IColumn; }
    }

    /// <summary>The child columns, in their order.</summary>
    public IEnumerable<IColumn> Columns
    {
      get { return ChildStripes.Cast<IColumn>(); }
    }

    /// <summary>
    /// The column's hit tests, relative to its table node: the column itself, and its header (its top inset),
    /// where its labels lie; a column has no edges, ports or bends.
    /// </summary>
    public class VisualProvider : IVisualCreatorProvider
    {
      private readonly IColumn stripe;

      public VisualProvider(IColumn stripe)
      {
        this.stripe = stripe;
      }

      public IHitTestable GetNodeVisualCreator()
      {
        return HitTests.Create((location, context) => stripe.Layout.ToRectD().Contains(location));
      }

      public IHitTestable GetLabelVisualCreator()
      {
        return HitTests.Create((location, context) =>
        {
          RectD bounds = stripe.Layout.ToRectD();
          return bounds.Contains(location) && location.Y < bounds.Y + stripe.Insets.Top;
        });
      }

      public IHitTestable GetEdgeVisualCreator()
      {
        return HitTests.Never;
      }

      public IHitTestable GetPortVisualCreator()
      {
        return HitTests.Never;
      }

      public IHitTestable GetBendVisualCreator()
      {
        return HitTests.Never;
      }
    }

    /// <summary>The column's bounds, relative to its table node.</summary>
    public class BoundsProvider : IBoundsProvider
    {
      private readonly IColumn stripe;

      public BoundsProvider(IColumn stripe)
      {
        this.stripe = stripe;
      }

      public RectD GetBounds(ICanvasContext context)
      {
        return stripe.Layout.ToRectD();
      }
    }
  }
}
