using System;
using System.Windows;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// A snap line that the snap controller keeps as a candidate along one axis: the point that would
  /// snap to it and the distance it would move by, by which the candidates are ordered.
  /// </summary>
  public class SnapCandidate : SnapLine, IComparable<SnapCandidate>
  {
    private readonly IPoint point;
    private readonly double delta;

    public SnapCandidate(IPoint point, Orientation2 orientation, Alignment snapType, ResourceKey resourceKey,
                         PointD coordinates, object tag, double weight, double delta)
      : base(orientation, snapType, resourceKey, coordinates, tag, weight)
    {
      this.point = point;
      this.delta = delta;
    }

    /// <summary>The point that snaps to this candidate.</summary>
    public IPoint Point
    {
      get { return point; }
    }

    /// <summary>The distance the point moves by to snap to this candidate.</summary>
    public double GetDelta()
    {
      return delta;
    }

    public int CompareTo(SnapCandidate other)
    {
      return delta.CompareTo(other.delta);
    }
  }
}
