namespace zaldaNia.Canvas.Drawing
{
  /// <summary>A path that segments are appended to.</summary>
  public interface IPathBuilder
  {
    void MoveTo(double x, double y);

    void LineTo(double x, double y);

    void QuadTo(double cx, double cy, double x, double y);

    void CubicTo(double c1x, double c1y, double c2x, double c2y, double x, double y);

    void Close();
  }
}
