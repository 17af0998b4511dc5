using System.Collections;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;
using IList = zaldaNia.jalsaTro.Util.IList;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Provides the obstacles of cells and areas.
  /// </summary>
  public interface ICellObstacleSource
  {
    /// <summary>
    /// Both lookups return a non-generic IList.
    /// </summary>
    IList GetObstaclesForCell(qmrahtpdiqfta cell);

    IList GetObstaclesInRect(gbddhdmsnc rect);

    gbddhdmsnc Bounds { get; }
  }
}
