using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Notes in each final cell of the partition the group nodes that cover it, so that a route
  /// entering or leaving a group can be told.
  /// </summary>
  public class GroupObstacleFilter : IPolylineRouter
  {
    internal static readonly object GroupsKey = "GroupObstacleFilter.GROUPS";
    private PolylineRoutingContext configuration;

    /// <summary>
    /// The group nodes that cover the cell; an empty list where none does.
    /// </summary>
    internal static NodeList GetGroups( PartitionCell cell )
    {
      return (cell.GetData( GroupsKey ) as NodeList) ?? new NodeList();
    }

    public virtual void Configure( PolylineRoutingContext configuration, GraphPartition graphPartition )
    {
      this.configuration = configuration;
    }

    public virtual void OnCellCreated( PartitionCell createdCell )
    {
    }

    public virtual void OnCellSplit( PartitionCell cell, IList subCells )
    {
    }

    public virtual void OnCellFinalized( PartitionCell finalizedCell )
    {
      NodeList groups = NodeObstacleFilter.GetCoveringNodes( finalizedCell, configuration, true );
      if (!groups.Empty)
        finalizedCell.SetData( GroupsKey, groups );
    }

    public virtual void Finish()
    {
      configuration = null;
    }
  }
}
