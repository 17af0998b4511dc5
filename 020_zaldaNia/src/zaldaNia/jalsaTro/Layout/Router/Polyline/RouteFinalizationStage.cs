using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// The last step of the router on every edge, self-loops too: drops the points of a route that
  /// repeat the one before and the bends at which the route does not turn. An orthogonal route keeps
  /// a bend unless both its segments run along the same axis; a polyline route unless the three
  /// points lie on one line. The edge layout descriptors that the router hands it under
  /// <see cref="DescriptorDpKey"/> are not needed for this.
  /// </summary>
  internal class RouteFinalizationStage : ILayoutStage
  {
    /// <summary>
    /// The key under which the router hands each edge's layout descriptor to the stage.
    /// </summary>
    internal static readonly object DescriptorDpKey = "RouteFinalizationStage.DESCRIPTOR_DPKEY";

    private readonly bool polylineRouting;

    internal RouteFinalizationStage( bool polylineRouting )
    {
      this.polylineRouting = polylineRouting;
    }

    public virtual bool CanLayout( LayoutGraph graph )
    {
      return true;
    }

    public virtual void PerformLayout( LayoutGraph graph )
    {
      for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
      {
        Edge edge = ec.Edge;
        object[] points = graph.GetFullPathPoints( edge ).ToArray();
        if (points.Length < 3)
          continue;
        DoublyLinkedList result = new DoublyLinkedList();
        Point2D last = (Point2D) points[0];
        result.Add( last );
        for (int i = 1; i < points.Length - 1; i++)
        {
          Point2D point = (Point2D) points[i];
          Point2D next = (Point2D) points[i + 1];
          if (Point2D.Distance( last, point ) <= EdgeRouter.Tolerance || !Turns( last, point, next ))
            continue;
          result.Add( point );
          last = point;
        }
        result.Add( points[points.Length - 1] );
        if (result.Count < points.Length)
          graph.SetPath( edge, result );
      }
    }

    private bool Turns( Point2D before, Point2D point, Point2D after )
    {
      if (polylineRouting)
      {
        double cross = (point.X - before.X) * (after.Y - point.Y) - (point.Y - before.Y) * (after.X - point.X);
        return Math.Abs( cross ) > EdgeRouter.Tolerance;
      }
      bool firstHorizontal = Math.Abs( point.Y - before.Y ) <= EdgeRouter.Tolerance;
      bool secondHorizontal = Math.Abs( after.Y - point.Y ) <= EdgeRouter.Tolerance;
      bool firstVertical = Math.Abs( point.X - before.X ) <= EdgeRouter.Tolerance;
      bool secondVertical = Math.Abs( after.X - point.X ) <= EdgeRouter.Tolerance;
      return !((firstHorizontal && secondHorizontal) || (firstVertical && secondVertical));
    }
  }
}
