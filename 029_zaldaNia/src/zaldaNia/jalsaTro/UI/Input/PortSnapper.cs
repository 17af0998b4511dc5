namespace zaldaNia.jalsaTro.UI.Input
{
  using System;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Canvas.Input;
  using zaldaNia.Support.Annotations;
  using zaldaNia.jalsaTro.UI.Model;

  /// <summary>
  /// Snaps a dragged port to the fixed port snap lines near its suggested location: a line closer than the snap
  /// distance, whose span the location lies in, gives a snap result that moves the port on to the line, the
  /// closer the line the higher its weight.
  /// </summary>
  public class PortSnapper : IPortLocationHandler
  {
    public virtual void HandlePortLocation([NotNull] SnapController context, [NotNull] SnapSearchEventArgs args, PointD suggestedLocation, [NotNull] IPort port)
    {
      var snapDistance = args.SnapDistance;
      foreach (var snapLine in context.FixedPortSnapLines)
      {
        bool horizontal = snapLine.Orientation == Orientation2.Horizontal;
        double along = horizontal ? suggestedLocation.X : suggestedLocation.Y;
        if (along < snapLine.From || along > snapLine.To) continue;
        double diff = horizontal ? snapLine.Coordinates.Y - suggestedLocation.Y : snapLine.Coordinates.X - suggestedLocation.X;
        double distance = Math.Abs(diff);
        if (distance >= snapDistance) continue;
        var snapped = horizontal ? new PointD(suggestedLocation.X, snapLine.Coordinates.Y) : new PointD(snapLine.Coordinates.X, suggestedLocation.Y);
        args.AddSnapResult(new SnapLineSnapResult((snapDistance - distance) * snapLine.Weight, diff, snapLine.Tag, snapLine, snapped, port));
      }
    }
  }
}
