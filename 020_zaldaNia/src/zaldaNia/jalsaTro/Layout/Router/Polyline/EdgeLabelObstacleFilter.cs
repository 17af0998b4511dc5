using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Where the router considers edge labels, notes in each final cell the edges whose labels
  /// overlap it, one entry per label.
  /// </summary>
  public class EdgeLabelObstacleFilter : IPolylineRouter
  {
    internal static readonly object LabelsKey = "EdgeLabelObstacleFilter.LABELS";
    private PolylineRoutingContext configuration;

    public virtual void Configure( PolylineRoutingContext configuration, GraphPartition graphPartition )
    {
      this.configuration = configuration.Edgerouter.ConsiderEdgeLabels ? configuration : null;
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
      IEdgeCursor ec = graph.GetEdgeCursor();
      while (ec.Ok)
      {
        foreach (IEdgeLabelLayout label in graph.GetEdgeLabelLayouts( ec.Edge ))
        {
          if (NodeLabelObstacleFilter.IsOverlapping( label.Box, finalizedCell ))
            owners.Add( ec.Edge );
        }
        ec.Next();
      }
      if (!owners.Empty)
        finalizedCell.SetData( LabelsKey, owners );
    }

    public virtual void Finish()
    {
      configuration = null;
    }
  }
}
