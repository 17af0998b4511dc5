using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Draws the snap line of a snap result while an item snaps to it: the line from its start to its end, drawn
  /// on to the snapped point, with the pen the canvas's resources give under the snap line's pen key.
  /// </summary>
  public class SnapLineVisualCreator : IVisualCreator
  {
    /// <summary>The pen of the snapping's feedback where the canvas's resources give none.</summary>
    internal static readonly Pen DefaultPen = CreatePen();
    private SnapLineSnapResult snapResult;

    /// <summary>Binds this creator to the snap result whose line it draws.</summary>
    public void SetSnapResult(SnapLineSnapResult result)
    {
      snapResult = result;
    }

    public Visual CreateVisual(IPaintContext ctx)
    {
      var visual = new DrawingVisual();
      SnapLine line = snapResult != null ? snapResult.SnapLine : null;
      if (line == null) return visual;
      var pen = ctx.Canvas != null ? ctx.Canvas.TryFindResource(SnapLine.SnapLinePenKey) as Pen : null;
      PointD snapped = snapResult.SnappedCoordinates;
      using (DrawingContext dc = visual.RenderOpen())
      {
        if (line.Orientation == Orientation2.Horizontal)
        {
          double y = line.Coordinates.Y;
          dc.DrawLine(pen ?? DefaultPen, new Point(System.Math.Min(line.From, snapped.X), y), new Point(System.Math.Max(line.To, snapped.X), y));
        }
        else
        {
          double x = line.Coordinates.X;
          dc.DrawLine(pen ?? DefaultPen, new Point(x, System.Math.Min(line.From, snapped.Y)), new Point(x, System.Math.Max(line.To, snapped.Y)));
        }
      }
      return visual;
    }

    public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      return CreateVisual(ctx);
    }

    private static Pen CreatePen()
    {
      var pen = new Pen(Brushes.Red, 1);
      pen.Freeze();
      return pen;
    }
  }
}
