using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Prepares the edges that the router routes: <see cref="Prepare"/> lists them,
  /// <see cref="Apply"/> takes their bends away (their old bends are no part of the new routes, and
  /// must not count as overlaps while the new routes are measured), and <see cref="Restore"/> takes
  /// away the marks of the edges left without a route (the channel edge router has routed them).
  /// </summary>
  internal class EdgePreprocessor
  {
    /// <summary>
    /// The key under which the router marks the edges it found no route for.
    /// </summary>
    internal const string EdgesWithoutRouteDpKey = "EDGES_WITHOUT_ROUTE_DPKEY";

    private readonly LayoutGraph graph;
    private readonly EdgeRouter router;
    private readonly EdgeList edges = new EdgeList();

    internal EdgePreprocessor( LayoutGraph graph, EdgeRouter router )
    {
      this.graph = graph;
      this.router = router;
    }

    internal virtual void Prepare()
    {
      // Marks of an earlier run must not bring back routes in this one.
      graph.RemoveDataProvider( EdgesWithoutRouteDpKey );
      for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
      {
        Edge edge = ec.Edge;
        if (router.IsSelected( edge, graph ))
          edges.Add( edge );
      }
    }

    internal virtual void Apply()
    {
      for (IEdgeCursor ec = edges.Edges(); ec.Ok; ec.Next())
        graph.GetLayout( ec.Edge ).ClearPoints();
    }

    internal virtual void Restore()
    {
      graph.RemoveDataProvider( EdgesWithoutRouteDpKey );
    }
  }
}
