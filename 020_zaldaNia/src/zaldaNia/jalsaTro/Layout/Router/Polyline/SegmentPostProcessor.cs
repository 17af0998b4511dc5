using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Turns orthogonal routes into polyline routes: each bend is cut by a diagonal segment of about
  /// the preferred polyline segment length, which takes at most the maximum non-orthogonal ratio of
  /// each of the two segments it joins. A cut that would cross a node other than the edge's ends is
  /// halved until it is clear, and dropped after three tries.
  /// </summary>
  internal class SegmentPostProcessor
  {
    private double preferredPolylineSegmentLength = 30;
    private double maximumNonOrthogonalSegmentRatio = 0.3;

    internal virtual void SetPreferredPolylineSegmentLength( double length )
    {
      preferredPolylineSegmentLength = length;
    }

    internal virtual void SetMaximumNonOrthogonalSegmentRatio( double ratio )
    {
      maximumNonOrthogonalSegmentRatio = ratio;
    }

    /// <summary>
    /// Cuts the bends of the given edges' routes in the graph.
    /// </summary>
    internal virtual void Process( EdgeList edges, PathInfoCache pathInfos, PolylineRoutingContext configuration )
    {
      LayoutGraph graph = configuration.Graph;
      for (IEdgeCursor ec = edges.Edges(); ec.Ok; ec.Next())
      {
        Edge edge = ec.Edge;
        object[] points = graph.GetFullPathPoints( edge ).ToArray();
        if (points.Length < 3)
          continue;
        DoublyLinkedList result = new DoublyLinkedList();
        result.Add( points[0] );
        for (int i = 1; i < points.Length - 1; i++)
        {
          Point2D before = (Point2D) points[i - 1];
          Point2D bend = (Point2D) points[i];
          Point2D after = (Point2D) points[i + 1];
          double cut = Math.Min( preferredPolylineSegmentLength / Math.Sqrt( 2 ),
              maximumNonOrthogonalSegmentRatio * Math.Min( Point2D.Distance( before, bend ), Point2D.Distance( bend, after ) ) );
          bool done = false;
          for (int attempt = 0; attempt < 3 && cut > EdgeRouter.Tolerance && !done; attempt++, cut *= 0.5)
          {
            Point2D first = Toward( bend, before, cut );
            Point2D second = Toward( bend, after, cut );
            if (!CrossesNode( graph, edge, first, second ))
            {
              result.Add( first );
              result.Add( second );
              done = true;
            }
          }
          if (!done)
            result.Add( bend );
        }
        result.Add( points[points.Length - 1] );
        graph.SetPath( edge, result );
      }
    }

    private static Point2D Toward( Point2D from, Point2D to, double distance )
    {
      double length = Point2D.Distance( from, to );
      return new Point2D( from.X + (to.X - from.X) * distance / length, from.Y + (to.Y - from.Y) * distance / length );
    }

    private static bool CrossesNode( LayoutGraph graph, Edge edge, Point2D p1, Point2D p2 )
    {
      for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
      {
        Node node = nc.Node;
        if (node == edge.Source || node == edge.Target)
          continue;
        RectangleD r = graph.GetBounds( node );
        if (new LineSegment( p1, p2 ).Intersects( r ))
          return true;
      }
      return false;
    }
  }
}
