using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Notes in each final cell of the partition the nodes (group nodes aside) that cover it: the
  /// cells that a route through them crosses a node.
  /// </summary>
  public class NodeObstacleFilter : IPolylineRouter
  {
    internal static readonly object NodesKey = "NodeObstacleFilter.NODES";
    private PolylineRoutingContext configuration;

    /// <summary>
    /// The nodes (group nodes aside) that cover the cell; an empty list where none does.
    /// </summary>
    internal static NodeList GetNodes( PartitionCell cell )
    {
      return (cell.GetData( NodesKey ) as NodeList) ?? new NodeList();
    }

    /// <summary>
    /// The nodes whose obstacles cover the given final cell, group nodes or the other nodes.
    /// </summary>
    internal static NodeList GetCoveringNodes( PartitionCell cell, PolylineRoutingContext configuration, bool groups )
    {
      NodeList nodes = new NodeList();
      IObstacleIndex index = cell.Partition as IObstacleIndex;
      if (index == null)
        return nodes;
      IIterator it = index.GetCellObstacles( cell ).GetIterator();
      while (it.HasNext)
      {
        Node node = ((ObstacleItem) it.Next()).Data as Node;
        if (node != null && configuration.Grouping.IsGroupNode( node ) == groups)
          nodes.Add( node );
      }
      return nodes;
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
      NodeList nodes = GetCoveringNodes( finalizedCell, configuration, false );
      if (!nodes.Empty)
        finalizedCell.SetData( NodesKey, nodes );
    }

    public virtual void Finish()
    {
      configuration = null;
    }
  }
}
