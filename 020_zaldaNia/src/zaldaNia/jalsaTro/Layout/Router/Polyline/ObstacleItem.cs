using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// An obstacle of a <see cref="GraphPartition"/>: an area that the partition's cells are cut around.
  /// </summary>
  public class ObstacleItem
  {
    private readonly RectangleD bounds;
    private readonly object data;

    public ObstacleItem( RectangleD bounds ) : this( bounds, null )
    {
    }

    /// <summary>
    /// An obstacle standing for <paramref name="data"/>, e.g. the node whose bounds it has.
    /// </summary>
    public ObstacleItem( RectangleD bounds, object data )
    {
      this.bounds = bounds;
      this.data = data;
    }

    public virtual object Data
    {
      get { return data; }
    }

    public virtual RectangleD Bounds
    {
      get { return bounds; }
    }
  }
}
