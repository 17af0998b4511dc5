/*
 * Applies fisheye distortion to the node centers of a layout graph. Radial or elongated zoom
 * functions are queued on an instance. Transform runs them over each node center in the order they
 * were added, so each function sees the previous one's output. The static helpers apply a single
 * function once. Each function scales distances inside innerRadius by zoomFactor and bends them
 * with a quadratic between the inner and outer radius. Beyond outerRadius it adds a constant
 * shift, so distances there grow one-for-one.
 */
namespace zaldaNia.jalsaTro.Layout.Transformer
{
  using System;
  using zaldaNia.jalsaTro.Util;
  using zaldaNia.jalsaTro.Algorithms;
  using zaldaNia.jalsaTro.Algorithms.Geometry;
  using zaldaNia.jalsaTro.Util.Geom;

  public class FisheyeZoom : IGraphTransformer
  {
    /// <summary>
    /// Zoom functions in the order they were added. This code reaches the list only through Add,
    /// Count and Get.
    /// </summary>
    private IList zoomFunctions;

    public FisheyeZoom()
    {
      zoomFunctions = new PointList();
    }

    /// <summary>
    /// Queues a radial function with ratio 1; functions are applied in the order they are added.
    /// </summary>
    public virtual void AddRadialZoom(jsnpsb center, double innerRadius, double outerRadius, double zoomFactor)
    {
      zoomFunctions.Add(new RadialZoomFunction(center, innerRadius, outerRadius, zoomFactor));
    }

    /// <summary>
    /// Note the argument order: ratio comes before zoomFactor, as in the ElongatedZoomFunction
    /// constructor.
    /// </summary>
    public virtual void AddElongatedZoom(jsnpsb center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
    {
      zoomFunctions.Add(new ElongatedZoomFunction(center, innerRadius, outerRadius, ratio, zoomFactor));
    }

    /// <summary>
    /// Accepts any graph without checks.
    /// </summary>
    public virtual bool CanTransform(LayoutGraph graph)
    {
      return true;
    }

    public virtual void Transform(LayoutGraph graph)
    {
      // One position object is reused for every node; each function overwrites its a and b fields
      // in place.
      eoakkoi.Double position = new eoakkoi.Double();
      INodeCursor nodes = graph.kmcggqbbcppas();
      while (nodes.Ok)
      {
        position.a = graph.GetCenterX(nodes.Node);
        position.b = graph.GetCenterY(nodes.Node);
        int i = 0;
        // With no functions queued, each center is read and passed to laiggrrah unchanged.
        while (i < zoomFunctions.Count)
        {
          IZoomFunction zoomFunction = (IZoomFunction)zoomFunctions.Get(i);
          zoomFunction.Apply(position);
          i++;
        }

        // Passes the fully transformed center to laiggrrah only after every function has run, so
        // the functions never see a partially updated graph.
        graph.laiggrrah(nodes.Node, position.a, position.b);
        nodes.Next();
      }
    }

    /// <summary>
    /// Implementations change the given position in place. Transform and Zoom rely on this, reading
    /// a and b back after Apply.
    /// </summary>
    public interface IZoomFunction
    {
      void Apply(eoakkoi.Double position);
    }

    /// <summary>
    /// Builds a radial zoom with ratio 1 and applies it once to all nodes; the instance list is not
    /// involved.
    /// </summary>
    public static void ApplyRadialZoom(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double zoomFactor)
    {
      Zoom(graph, new RadialZoomFunction(new jsnpsb(centerX, centerY), innerRadius, outerRadius, zoomFactor));
    }

    public static void ApplyElongatedZoom(LayoutGraph graph, double centerX, double centerY, double innerRadius, double outerRadius, double ratio, double zoomFactor)
    {
      Zoom(graph, new ElongatedZoomFunction(new jsnpsb(centerX, centerY), innerRadius, outerRadius, ratio, zoomFactor));
    }

    /// <summary>
    /// The same per-node loop as Transform, but with exactly one given function.
    /// </summary>
    public static void Zoom(LayoutGraph graph, IZoomFunction zoom)
    {
      eoakkoi.Double position = new eoakkoi.Double();
      INodeCursor nodes = graph.kmcggqbbcppas();
      while (nodes.Ok)
      {
        position.a = graph.GetCenterX(nodes.Node);
        position.b = graph.GetCenterY(nodes.Node);
        zoom.Apply(position);
        graph.laiggrrah(nodes.Node, position.a, position.b);
        nodes.Next();
      }
    }

    /// <summary>
    /// Radial zoom around center. A ratio other than 1 measures distance in an ellipse stretched
    /// along y.
    /// </summary>
    private sealed class RadialZoomFunction : IZoomFunction
    {
      private jsnpsb center;
      private double innerRadius;
      private double outerRadius;
      private double zoomFactor;
      private double curvature;
      private double outerOffset;
      private double ratio;

      public RadialZoomFunction(jsnpsb center, double innerRadius, double outerRadius, double zoomFactor)
        : this(center, innerRadius, outerRadius, 1.0, zoomFactor)
      {
      }

      public RadialZoomFunction(jsnpsb center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
      {
        this.center = center;
        this.innerRadius = innerRadius;
        this.outerRadius = outerRadius;
        this.zoomFactor = zoomFactor;
        this.ratio = ratio;
        // Chosen so the middle band meets the inner band at innerRadius and has slope 1 at
        // outerRadius, matching the outer band. For example, inner 10, outer 30 and factor 3 give
        // a curvature of 2 / 40 = 0.05.
        curvature = (zoomFactor - 1.0) / (2.0 * (outerRadius - innerRadius));
        // The new distance at exactly outerRadius. With the numbers above it is 3 * 30 - 0.05 *
        // 400 = 70, so a node at distance 40 moves to 80.
        outerOffset = zoomFactor * outerRadius - curvature * (outerRadius - innerRadius) * (outerRadius - innerRadius);
      }

      public void Apply(eoakkoi.Double position)
      {
        double dx = position.a - center.a;
        // Dividing by ratio makes y distances count less. The result is multiplied by ratio again
        // when y is written back.
        double dy = (position.b - center.b) / ratio;
        double distance = Math.Sqrt(dx * dx + dy * dy);
        // A node exactly at the center stays put, and the return also avoids dividing by zero
        // below.
        if (distance == 0.0)
          return;
        double newDistance;
        // With inner 10, outer 30 and factor 3: a distance of 5 becomes 15, and a distance of 20
        // becomes 60 - 100 * 0.05 = 55.
        if (distance < innerRadius)
          newDistance = distance * zoomFactor;
        else if (distance < outerRadius)
          newDistance = distance * zoomFactor - (distance - innerRadius) * (distance - innerRadius) * curvature;
        else
          newDistance = outerOffset + distance - outerRadius;
        // Scales the offset by newDistance / distance, which keeps the direction from the center.
        position.a = center.a + dx * newDistance / distance;
        position.b = center.b + ratio * dy * newDistance / distance;
      }
    }

    /// <summary>
    /// Applies the same three-piece curve separately to |dx| and to |dy| scaled by ratio, so the
    /// distortion works per axis rather than radially.
    /// </summary>
    private sealed class ElongatedZoomFunction : IZoomFunction
    {
      private jsnpsb center;
      private double ratio;
      private double innerRadius;
      private double outerRadius;
      private double zoomFactor;
      private double curvature;
      private double outerOffset;

      public ElongatedZoomFunction(jsnpsb center, double innerRadius, double outerRadius, double ratio, double zoomFactor)
      {
        this.center = center;
        this.innerRadius = innerRadius;
        this.outerRadius = outerRadius;
        this.ratio = ratio;
        this.zoomFactor = zoomFactor;
        curvature = (zoomFactor - 1.0) / (2.0 * (outerRadius - innerRadius));
        outerOffset = zoomFactor * outerRadius - curvature * (outerRadius - innerRadius) * (outerRadius - innerRadius);
      }

      public void Apply(eoakkoi.Double position)
      {
        double dx = position.a - center.a;
        double dy = position.b - center.b;
        // Only the horizontal distance is used. The sign of dx is restored below, and dx = 0 maps
        // back to center.a because newDistance is 0.
        double distance = Math.Abs(dx);
        double newDistance;
        if (distance < innerRadius)
          newDistance = distance * zoomFactor;
        else if (distance < outerRadius)
          newDistance = distance * zoomFactor - (distance - innerRadius) * (distance - innerRadius) * curvature;
        else
          newDistance = outerOffset + distance - outerRadius;
        position.a = center.a + ((dx > 0.0) ? newDistance : (-newDistance));
        // y is scaled by ratio before the curve and divided by it afterwards. With ratio 2 and
        // innerRadius 10, the inner band is |dy| < 5.
        distance = Math.Abs(dy) * ratio;
        // The same three-piece curve as for x, written as a nested conditional.
        newDistance = ((!(distance < innerRadius)) ? ((!(distance < outerRadius)) ? (outerOffset + distance - outerRadius) : (distance * zoomFactor - (distance - innerRadius) * (distance - innerRadius) * curvature)) : (distance * zoomFactor));
        position.b = center.b + ((dy > 0.0) ? newDistance : (-newDistance)) / ratio;
      }
    }
  }
}
