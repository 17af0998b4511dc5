namespace zaldaNia.Canvas.Geometry
{
  /// <summary>
  /// A read-only view of a point: it reads the wrapped point's coordinates and offers no way to change them.
  /// </summary>
  internal class PointWrapper : IPoint
  {
    private readonly IPoint point;

    public PointWrapper(IPoint point)
    {
      this.point = point;
    }

    public double X
    {
      get { return point.X; }
    }

    public double Y
    {
      get { return point.Y; }
    }
  }
}
