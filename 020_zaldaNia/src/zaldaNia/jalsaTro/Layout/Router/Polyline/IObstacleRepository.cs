using System.Collections;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;
using IList = zaldaNia.jalsaTro.Util.IList;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Stores obstacles and provides them for cells and other obstacles.
  /// </summary>
  public interface IObstacleRepository : ICellObstacleSource
  {
    /// <summary>
    /// Takes the obstacle list together with bounds of the same type as the inherited Bounds
    /// property.
    /// </summary>
    void SetObstacles(IList obstacles, gbddhdmsnc bounds);

    IList GetCellObstacles(qmrahtpdiqfta cell);

    IList GetIntersectingObstacles(rligtfst obstacle);

    void Clear();
  }
}
