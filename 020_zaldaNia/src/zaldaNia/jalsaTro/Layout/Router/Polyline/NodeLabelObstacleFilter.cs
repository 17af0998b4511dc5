using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Where the router considers node labels, notes in each final cell the nodes whose labels
  /// overlap it, one entry per label.
  /// </summary>
  public class NodeLabelObstacleFilter : IPolylineRouter
  {
    internal static readonly object LabelsKey = "NodeLabelObstacleFilter.LABELS";
    private PolylineRoutingContext configuration;

    public virtual void Configure( PolylineRoutingContext configuration, GraphPartition graphPartition )
    {
      this.configuration = configuration.Edgerouter.ConsiderNodeLabels ? configuration : null;
    }

    public virtual void OnCellCreated( PartitionCell createdCell )
    {
    }

    public virtual void OnCellSplit( PartitionCell cell, IList subCells )
    {
    }

    public virtual void OnCellFinalized( PartitionCell finalizedCell )
    {
      if (configuration == null)
        return;
      LayoutGraph graph = configuration.Graph;
      IList owners = new ObjectList();
      INodeCursor nc = graph.GetNodeCursor();
      while (nc.Ok)
      {
        foreach (INodeLabelLayout label in graph.GetNodeLabelLayouts( nc.Node ))
        {
          if (IsOverlapping( label.Box, finalizedCell ))
            owners.Add( nc.Node );
        }
        nc.Next();
      }
      if (!owners.Empty)
        finalizedCell.SetData( LabelsKey, owners );
    }

    /// <summary>
    /// Whether the label's box and the cell share more than a border.
    /// </summary>
    internal static bool IsOverlapping( RectangleD box, PartitionCell cell )
    {
      return box != null && box.X < cell.MaxX && box.X + box.Width > cell.MinX
             && box.Y < cell.MaxY && box.Y + box.Height > cell.MinY;
    }

    public virtual void Finish()
    {
      configuration = null;
    }
  }
}
