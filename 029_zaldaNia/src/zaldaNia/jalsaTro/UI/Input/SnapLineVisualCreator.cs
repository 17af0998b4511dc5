using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Shows the snap line of a snap result while an item snaps to it: the snap line control of the line's key
  /// (<see cref="SingleLineSnapLineControl"/>, <see cref="InBetweenSnapLineControl"/>,
  /// <see cref="FixedDistanceSnapLineControl"/>) where the canvas's resources give a style under that key, drawn in
  /// view coordinates; else the line from its start to its end, drawn on to the snapped point, with the pen the
  /// canvas's resources give under the snap line's pen key.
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
      var style = ctx.Canvas != null && line.ResourceKey != null ? ctx.Canvas.TryFindResource(line.ResourceKey) as Style : null;
      SnapLineSnapResultControl control = style != null ? CreateControl(line.ResourceKey) : null;
      if (control != null)
      {
        control.UpdateFromSnapResult(ctx, snapResult);
        control.RenderTransform = ctx.ViewTransform;
        control.Style = style;
        return control;
      }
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
      var control = oldVisual as SnapLineSnapResultControl;
      if (control != null && snapResult != null && snapResult.SnapLine != null)
      {
        control.UpdateFromSnapResult(ctx, snapResult);
        control.RenderTransform = ctx.ViewTransform;
        return control;
      }
      return CreateVisual(ctx);
    }

    /// <summary>The control that shows a snap line of the given key, or null for a key that none shows.</summary>
    private static SnapLineSnapResultControl CreateControl(ResourceKey key)
    {
      if (key == SnapLine.SnapLineFixedLineKey || key == SnapLine.GridLineFixedLineKey || key == SnapLine.SnapLineVariableLineKey
          || key == SnapLine.SnapLineExtendedVariableLineKey || key == SnapLine.SnapLineBlankVariableLineKey)
      {
        return new SingleLineSnapLineControl();
      }
      if (key == SnapLine.SnapLineEqualDistanceBetweenBoundsKey || key == SnapLine.SnapLineEqualDistanceBetweenCentersKey
          || key == SnapLine.SnapLineCenterBetweenBoundsKey || key == SnapLine.SnapLineCenterBetweenCentersKey)
      {
        return new InBetweenSnapLineControl();
      }
      if (key == SnapLine.SnapLineFixedDistanceKey)
      {
        return new FixedDistanceSnapLineControl();
      }
      return null;
    }

    private static Pen CreatePen()
    {
      var pen = new Pen(Brushes.Red, 1);
      pen.Freeze();
      return pen;
    }
  }
}
