using System.Collections.Generic;
using System.Linq;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A row of a <see cref="DefaultTable"/>, made by the table (<see cref="ITable.AddRow"/>).
  /// </summary>
  public class TableRow : TableStripe, IRow
  {
    /// <summary>The row that holds this one; the table's root row for a top-level row.</summary>
    public IRow Owner
    {
      get { return OwnerStripe as IRow; }
    }

    /// <summary>The child rows, in their order.</summary>
    public IEnumerable<IRow> Rows
    {
      get { return ChildStripes.Cast<IRow>(); }
    }

    /// <summary>
    /// The row's hit tests, relative to its table node: the row itself, and its header (its left inset),
    /// where its labels lie; a row has no edges, ports or bends.
    /// </summary>
    public class VisualProvider : IVisualCreatorProvider
    {
      private readonly IRow stripe;

      public VisualProvider(IRow stripe)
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
          return bounds.Contains(location) && location.X < bounds.X + stripe.Insets.Left;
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

    /// <summary>The row's bounds, relative to its table node.</summary>
    public class BoundsProvider : IBoundsProvider
    {
      private readonly IRow stripe;

      public BoundsProvider(IRow stripe)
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
