using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Gives each cell of the partition, as it is created, the segment manager in which the path
  /// search registers the crossings of the routes found through it.
  /// </summary>
  public class CellObstacleFilter : IPolylineRouter
  {
    private PolylineRoutingContext configuration;

    public virtual void Configure( PolylineRoutingContext configuration, GraphPartition graphPartition )
    {
      this.configuration = configuration;
    }

    public virtual void OnCellCreated( PartitionCell createdCell )
    {
      createdCell.SetSegmentManager( new CellEdgeSegmentManager( createdCell, configuration != null ? configuration.Graph : null ) );
    }

    public virtual void OnCellSplit( PartitionCell cell, IList subCells )
    {
    }

    public virtual void OnCellFinalized( PartitionCell finalizedCell )
    {
    }

    public virtual void Finish()
    {
      configuration = null;
    }
  }
}
