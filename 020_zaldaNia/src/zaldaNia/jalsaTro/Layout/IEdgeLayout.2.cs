/*
 * Mutable edge geometry: a list of indexed jsnpsb points that can be read, replaced, appended or
 * cleared, plus settable source and target points.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using zaldaNia.jalsaTro.Algorithms.Geometry;

  public interface IEdgeLayout
  {
    int PointCount();

    jsnpsb GetPoint(int index);

    void SetPoint(int index, double x, double y);

    void AddPoint(double x, double y);

    void ClearPoints();

    jsnpsb SourcePoint { get; set; }

    jsnpsb TargetPoint { get; set; }
  }
}
