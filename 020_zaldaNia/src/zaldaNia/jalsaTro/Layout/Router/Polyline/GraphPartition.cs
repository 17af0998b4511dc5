using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// The partition of the graph's area into cells that the edge routers' path search walks through:
  /// the nodes are the obstacles, and the obstacle index cuts the area around them. The listeners
  /// (the routers' partition extensions) hear of each cell as it is created, split and finalized.
  /// </summary>
  public class GraphPartition
  {
    private readonly IObstacleIndex decomposition;
    private readonly IList listeners = new ObjectList();
    private readonly HashMapping nodeObstacles = new HashMapping();

    public GraphPartition( IObstacleIndex decomposition )
    {
      this.decomposition = decomposition;
    }

    public virtual void AddListener( CellEvents.ICellListener listener )
    {
      listeners.Add( listener );
      ((IRoutingEventSource) decomposition).AddListener( listener );
    }

    public virtual void RemoveListener( CellEvents.ICellListener listener )
    {
      listeners.Remove( listener );
      ((IRoutingEventSource) decomposition).RemoveListener( listener );
    }

    /// <summary>
    /// Configures the listeners that are routers, then makes one obstacle of each node's bounds and
    /// has the obstacle index cut the area that <see cref="ComputeObstacleBounds"/> gives around them.
    /// </summary>
    public virtual void Initialize( PolylineRoutingContext configuration )
    {
      IIterator it = listeners.GetIterator();
      while (it.HasNext)
      {
        IPolylineRouter router = it.Next() as IPolylineRouter;
        if (router != null)
        {
          router.Configure( configuration, this );
        }
      }
      LayoutGraph graph = configuration.Graph;
      IList obstacles = new ObjectList();
      INodeCursor nc = graph.GetNodeCursor();
      while (nc.Ok)
      {
        ObstacleItem obstacle = new ObstacleItem( graph.GetBounds( nc.Node ), nc.Node );
        nodeObstacles.Put( nc.Node, obstacle );
        obstacles.Add( obstacle );
        nc.Next();
      }
      decomposition.Populate( obstacles, ComputeObstacleBounds( graph, obstacles ) );
    }

    /// <summary>
    /// The area to partition: the bounds of the graph's nodes and edges and of the obstacles, with a
    /// margin of the router's node to edge distance on each side.
    /// </summary>
    internal virtual RectangleD ComputeObstacleBounds( LayoutGraph graph, IList obstacles )
    {
      RectangleBase bounds = LayoutHelper.GetBoundingBox( graph, graph.GetNodeCursor(), graph.GetEdgeCursor() );
      IIterator it = obstacles.GetIterator();
      while (it.HasNext)
      {
        RectangleD obstacleBounds = ((ObstacleItem) it.Next()).Bounds;
        RectangleBase.Union( bounds, new RectangleBase.Double( obstacleBounds.X, obstacleBounds.Y, obstacleBounds.Width, obstacleBounds.Height ), bounds );
      }
      return new RectangleD( bounds.X - 10, bounds.Y - 10, bounds.Width + 20, bounds.Height + 20 );
    }

    /// <summary>
    /// The cells that the node covers, or an empty list for a node that is no obstacle.
    /// </summary>
    public virtual IList GetCells( Node node )
    {
      ObstacleItem obstacle = (ObstacleItem) nodeObstacles.Get( node );
      return obstacle != null ? decomposition.GetObstacleCells( obstacle ) : ListSorter.EmptyList;
    }

    /// <summary>
    /// The cells that share a border with the cell.
    /// </summary>
    public virtual IList GetNeighbors( PartitionCell cell )
    {
      return decomposition.GetCellIntervals( cell );
    }

    public virtual IList GetCellIntervals( PartitionCell cell )
    {
      return decomposition.GetCellIntervals( cell );
    }

    /// <summary>
    /// The cells that intersect the rectangle.
    /// </summary>
    public virtual IList GetObstaclesInRect( RectangleD rect )
    {
      return decomposition.GetObstaclesInRect( rect );
    }

    public virtual RectangleD Bounds
    {
      get { return decomposition.Bounds; }
    }

    /// <summary>
    /// Drops the cells and obstacles of the last run.
    /// </summary>
    public virtual void Clear()
    {
      decomposition.Clear();
      nodeObstacles.Clear();
    }
  }
}
