namespace zaldaNia.jalsaTro.UI.Input
{
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Canvas.Model;
  using zaldaNia.Support.Annotations;
  using zaldaNia.jalsaTro.UI.Model;

  /// <summary>
  /// Adds the snap lines of a port that stays in place while others move: a horizontal and a vertical line
  /// through its location, along which a dragged port snaps into line with it.
  /// </summary>
  public class PortSnapLineProvider : IItemHandler
  {
    internal static readonly PortSnapLineProvider Instance = new PortSnapLineProvider();

    public virtual void ProcessItem([NotNull] SnapController context, [NotNull] FixedSnapLineInputMode args, [NotNull] IModelItem item)
    {
      var port = item as IPort;
      if (port == null) return;
      var location = new PointD(port.Location);
      var extension = context.SnapLineExtension;
      args.AddFixedPortSnapLine(new SnapLine(Orientation2.Horizontal, Alignment.Center, SnapLine.SnapLineVariableLineKey,
        location, location.X - extension, location.X + extension, KeyFactory.Create(port, false), 1));
      args.AddFixedPortSnapLine(new SnapLine(Orientation2.Vertical, Alignment.Center, SnapLine.SnapLineVariableLineKey,
        location, location.Y - extension, location.Y + extension, KeyFactory.Create(port, true), 1));
    }
  }
}
