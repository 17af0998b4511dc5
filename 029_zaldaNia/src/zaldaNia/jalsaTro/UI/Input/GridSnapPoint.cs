using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The grid point that an item snaps to, as the node snappers offer it with their snap results: drawn as a small
  /// cross at the point, the same size in the view at any zoom.
  /// </summary>
  public class GridSnapPoint<T> : IVisualCreator
  {
    private const double HalfSize = 4;
    private static readonly Pen CrossPen = CreatePen();
    private readonly PointD location;

    /// <param name="gridSnapper">The grid snapper that computed the point.</param>
    /// <param name="location">The grid point.</param>
    public GridSnapPoint(IGridSnapper<T> gridSnapper, PointD location)
    {
      this.location = location;
    }

    public Visual CreateVisual(IPaintContext ctx)
    {
      double d = HalfSize / (ctx.Zoom > 0 ? ctx.Zoom : 1);
      var visual = new DrawingVisual();
      using (DrawingContext dc = visual.RenderOpen())
      {
        var pen = CrossPen.Clone();
        pen.Thickness = CrossPen.Thickness * d / HalfSize;
        dc.DrawLine(pen, new Point(location.X - d, location.Y - d), new Point(location.X + d, location.Y + d));
        dc.DrawLine(pen, new Point(location.X - d, location.Y + d), new Point(location.X + d, location.Y - d));
      }
      return visual;
    }

    public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      return CreateVisual(ctx);
    }

    private static Pen CreatePen()
    {
      var pen = new Pen(Brushes.DarkGray, 1);
      pen.Freeze();
      return pen;
    }
  }
}
