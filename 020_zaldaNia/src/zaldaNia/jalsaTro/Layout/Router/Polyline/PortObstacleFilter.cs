using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Notes in each final cell the edge ends with a strong port constraint whose port lies on the
  /// cell's border or inside it: the cells through which such an edge must leave its source or
  /// reach its target. The strong ports are gathered once a run, when the partition configures its
  /// filters.
  /// </summary>
  public class PortObstacleFilter : IPolylineRouter
  {
    internal static readonly object SourcePortsKey = "PortObstacleFilter.SOURCE_PORTS";
    internal static readonly object TargetPortsKey = "PortObstacleFilter.TARGET_PORTS";
    private List<Edge> portEdges;
    private List<bool> atSource;
    private List<Point2D> ports;

    /// <summary>
    /// Whether the cell is one through which the edge's strong source (or target) port is reached.
    /// </summary>
    internal static bool HoldsPort( PartitionCell cell, Edge edge, bool source )
    {
      IList edges = cell.GetData( source ? SourcePortsKey : TargetPortsKey ) as IList;
      return edges != null && edges.Contains( edge );
    }

    public virtual void Configure( PolylineRoutingContext configuration, GraphPartition graphPartition )
    {
      portEdges = new List<Edge>();
      atSource = new List<bool>();
      ports = new List<Point2D>();
      LayoutGraph graph = configuration.Graph;
      IEdgeCursor ec = graph.GetEdgeCursor();
      while (ec.Ok)
      {
        Edge edge = ec.Edge;
        AddStrongPort( graph, edge, true, graph.GetAbsoluteSourcePoint( edge ) );
        AddStrongPort( graph, edge, false, graph.GetAbsoluteTargetPoint( edge ) );
        ec.Next();
      }
    }

    private void AddStrongPort( LayoutGraph graph, Edge edge, bool source, Point2D port )
    {
      PortConstraint pc = source ? PortConstraint.GetSourcePortConstraint( graph, edge ) : PortConstraint.GetTargetPortConstraint( graph, edge );
      if (pc == null || !pc.Strong)
        return;
      portEdges.Add( edge );
      atSource.Add( source );
      ports.Add( port );
    }

    public virtual void OnCellCreated( PartitionCell createdCell )
    {
    }

    public virtual void OnCellSplit( PartitionCell cell, IList subCells )
    {
    }

    public virtual void OnCellFinalized( PartitionCell finalizedCell )
    {
      for (int i = 0; i < ports.Count; i++)
      {
        if (RectangleD.Contains( finalizedCell.MinX, finalizedCell.MinY, finalizedCell.Width, finalizedCell.Height, ports[i].X, ports[i].Y, true ))
          Note( finalizedCell, portEdges[i], atSource[i] );
      }
    }

    private static void Note( PartitionCell cell, Edge edge, bool source )
    {
      object key = source ? SourcePortsKey : TargetPortsKey;
      IList edges = cell.GetData( key ) as IList;
      if (edges == null)
      {
        edges = new ObjectList();
        cell.SetData( key, edges );
      }
      edges.Add( edge );
    }

    public virtual void Finish()
    {
      portEdges = null;
      atSource = null;
      ports = null;
    }
  }
}
