/*
 * Finds which parts of a table's row and column stripes lie under a point. The constructor
 * flattens both stripe trees once into lists, so later changes to the trees are not seen.
 * EnumerateHits makes the point node-relative and returns a lazy sequence. That sequence walks the
 * lists in the order TableRenderingOrder sets, asks each stripe's visual creators whether they are
 * hit, and yields one binding per hit part.
 */
namespace zaldaNia.jalsaTro.UI.Drawing
{
  using System;
  using System.Collections.Generic;
  using zaldaNia.Canvas;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Support;
  using zaldaNia.Support.Extensions;
  using zaldaNia.jalsaTro.UI.Model;
  using zaldaNia.Graph.Styles;

  public class TableHitTester {
    readonly ITable _table;
    private readonly TableRenderingOrder _order;
    private readonly IEnumerable<TableColumn> _columns;
    private readonly IEnumerable<TableRow> _rows;

    public TableRenderingOrder TableRenderingOrder {
      get { return _order; }
    }

    public TableHitTester(ITable table, TableRenderingOrder tableRenderingOrder)
    {
      _table = table;
      _order = tableRenderingOrder;
      
      _rows = GetElements<TableRow>();
      _columns = GetElements<TableColumn>();
    }

    public IEnumerable<LabelStripeBinding> EnumerateHits(ICanvasContext context, PointD location, INode node)
    {
      // Subtracts the node layout's location: a node at (100, 50) and a point at (130, 60) give
      // (30, 10). Nothing is tested until the result is enumerated.
      return new HitEnumerable(this, location - RectangleExtensions.GetLocation(node.Layout), context);
    }

    /// <summary>
    /// Collects every descendant of the root column when TableColumn is assignable to T, and
    /// otherwise of the root row; the root itself is left out.
    /// </summary>
    private IEnumerable<T> GetElements<T>() where T : IStripe
    {
      var all = new List<T>();
      var items = new List<IStripe>();
      items.AddRange(typeof(TableColumn).IsAssignableFrom(typeof(T))
                       ? StripeExtensions.GetChildren(_table.RootColumn)
                       : StripeExtensions.GetChildren(_table.RootRow));
      // Uses the list as a stack. For children A and B, where A has child A1, the walk yields B,
      // A, A1, and reversing gives A1, A, B, so children come before their parents.
      while (items.Count > 0) {
        var item = items[items.Count - 1];

        items.RemoveAt(items.Count - 1);
        // Throws InvalidCastException for a stripe that is not a T.
        all.Add((T) item);
        var children = StripeExtensions.GetChildren(item);
        if (children.GetEnumerator().MoveNext()) {
          items.AddRange(children);
        }
      }

      all.Reverse(); // default order: widest stripe last
      return all;
    }

    private class HitEnumerable : IEnumerable<LabelStripeBinding> {
      private readonly TableHitTester _hitTester;
      private readonly PointD _location;
      private readonly ICanvasContext _context;

      public HitEnumerable(TableHitTester hitTester, PointD location, ICanvasContext context) {
        _hitTester = hitTester;
        _location = location;
        _context = context;
      }

      public IEnumerator<LabelStripeBinding> GetEnumerator() {
        ConcatenatedEnumerable<IStripe, IStripe, IStripe> chainedEnumerator;
        // ColumnsFirst tests rows before columns, and any other order tests columns first.
        if (_hitTester._order == TableRenderingOrder.ColumnsFirst) {
          chainedEnumerator = new ConcatenatedEnumerable<IStripe, IStripe, IStripe>(_hitTester._rows, _hitTester._columns);
        } else {
          chainedEnumerator = new ConcatenatedEnumerable<IStripe, IStripe, IStripe>(_hitTester._columns, _hitTester._rows);
        }

        foreach (IStripe item in chainedEnumerator) {
          var stripeRegions = LookupExtensions.Get<IVisualCreatorProvider>(item);
          if (stripeRegions == null) {
            continue;
          }
          // A stripe can yield up to five bindings. The port, bend, node, edge and label creators
          // map to near border, far border, leading header, trailing header and stripe.
          if (stripeRegions.GetPortVisualCreator().IsHit(_location, _context)) {
            yield return new LabelStripeBinding(StripeHitParts.NearBorder, item);
          }
          if (stripeRegions.GetBendVisualCreator().IsHit(_location, _context)) {
            yield return new LabelStripeBinding(StripeHitParts.FarBorder, item);
          }
          if (stripeRegions.GetNodeVisualCreator().IsHit(_location, _context)) {
            yield return new LabelStripeBinding(StripeHitParts.LeadingHeader, item);
          }
          if (stripeRegions.GetEdgeVisualCreator().IsHit(_location, _context)) {
            yield return new LabelStripeBinding(StripeHitParts.TrailingHeader, item);
          }
          if (stripeRegions.GetLabelVisualCreator().IsHit(_location, _context)) {
            yield return new LabelStripeBinding(StripeHitParts.Stripe, item);
          }
        }
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
      }
    }
  }
}
