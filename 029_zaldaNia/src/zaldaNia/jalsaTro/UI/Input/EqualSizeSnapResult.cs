/*
 * A snap result that, when chosen, shifts the dragged X or Y coordinate by a fixed delta so a
 * reshaped node matches other rectangles' width or height, and marks each of those rectangles with
 * a line. ApplySnap and IsSnapped both compute unsnapped plus delta on the axis chosen by the
 * orientation. The object is its own visual creator, and every update rebuilds the drawing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using Point = System.Windows.Point;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The snap result that makes a node being reshaped as wide (horizontal) or as high (vertical) as other
  /// rectangles: it moves the dragged coordinate by the delta, and marks the width or height of each
  /// rectangle with a line across it, drawn with the pen the canvas's resources give under its key.
  /// </summary>
  public class EqualSizeSnapResult : SnapResult, IVisualCreator
  {
    private readonly double delta;
    private readonly IEnumerable<IRectangle> rectangles;
    private readonly double finalSize;
    private readonly Orientation2 orientation;
    private readonly ResourceKey resourceKey;

    public EqualSizeSnapResult(double weight, double delta, object tag, IEnumerable<IRectangle> rectangles, double finalSize,
      Orientation2 orientation, ResourceKey resourceKey)
    {
      Weight = weight;
      Tag = tag;
      this.delta = delta;
      this.rectangles = rectangles;
      this.finalSize = finalSize;
      this.orientation = orientation;
      this.resourceKey = resourceKey;
    }

    public override IVisualCreator GetVisualCreator()
    {
      return this;
    }

    public override void ApplySnap(PointD unSappedCoordinates, SnapState currentSnapState)
    {
      if (orientation == Orientation2.Horizontal)
      {
        // Example: unsnapped X 100 with delta 15 snaps X to 115; a negative delta shrinks toward
        // the smaller size.
        currentSnapState.SnapToX(unSappedCoordinates.X + delta);
      }
      else
      {
        currentSnapState.SnapToY(unSappedCoordinates.Y + delta);
      }
    }

    public override bool IsSnapped(PointD unsnappedCoordinates, SnapState finalSnapState)
    {
      if (orientation == Orientation2.Horizontal)
      {
        // Needs both the axis flag and an exact floating-point match, so a different result that
        // snapped X elsewhere makes this false.
        return (finalSnapState.SnapType & SnapTypes.SnappedX) != 0 && finalSnapState.Location.X == unsnappedCoordinates.X + delta;
      }
      return (finalSnapState.SnapType & SnapTypes.SnappedY) != 0 && finalSnapState.Location.Y == unsnappedCoordinates.Y + delta;
    }

    public Visual CreateVisual(IPaintContext ctx)
    {
      // Uses the default pen when there is no canvas or the resource under the key is not a Pen.
      var pen = (ctx.Canvas != null ? ctx.Canvas.TryFindResource(resourceKey) as Pen : null) ?? SnapLineVisualCreator.DefaultPen;
      var visual = new DrawingVisual();
      using (DrawingContext dc = visual.RenderOpen())
      {
        // The rectangles sequence is enumerated again on each create or update.
        foreach (var rectangle in rectangles)
        {
          if (orientation == Orientation2.Horizontal)
          {
            // Example: rectangle at X 10, Y 20, height 40 gives a line at y 40 from x 10 to 10 +
            // finalSize, not to its own right edge.
            double y = rectangle.Y + rectangle.Height / 2;
            dc.DrawLine(pen, new Point(rectangle.X, y), new Point(rectangle.X + finalSize, y));
          }
          else
          {
            double x = rectangle.X + rectangle.Width / 2;
            dc.DrawLine(pen, new Point(x, rectangle.Y), new Point(x, rectangle.Y + finalSize));
          }
        }
      }
      return visual;
    }

    public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      return CreateVisual(ctx);
    }
  }
}
