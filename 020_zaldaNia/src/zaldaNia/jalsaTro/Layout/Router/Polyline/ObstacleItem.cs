using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// An obstacle of a <see cref="GraphPartition"/>: an area that the partition's cells are cut around.
  /// </summary>
  public class ObstacleItem
  {
    private readonly RectangleD bounds;

    public ObstacleItem( RectangleD bounds )
    {
      this.bounds = bounds;
    }

    public virtual RectangleD Bounds
    {
      get { return bounds; }
    }
  }
}
