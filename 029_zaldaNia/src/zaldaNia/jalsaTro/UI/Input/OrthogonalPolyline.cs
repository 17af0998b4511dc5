using System.Collections.Generic;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The points of an edge's path, from its source port over its bends to its target port, where a
  /// point at the same place as the one before it is left out, so that every segment has a length.
  /// </summary>
  internal sealed class OrthogonalPolyline
  {
    private readonly List<IPoint> points = new List<IPoint>();

    public OrthogonalPolyline(IListEnumerable<IBend> bends, IPoint source, IPoint target)
    {
      Add(source);
      foreach (IBend bend in bends)
      {
        Add(bend.Location);
      }
      Add(target);
    }

    public int Count
    {
      get { return points.Count; }
    }

    public IPoint this[int index]
    {
      get { return points[index]; }
    }

    private void Add(IPoint point)
    {
      if (points.Count > 0)
      {
        IPoint last = points[points.Count - 1];
        if (last.X == point.X && last.Y == point.Y)
        {
          return;
        }
      }
      points.Add(point);
    }
  }
}
