/*
 * Bundles the edges of a graph with a force-directed simulation while nodes stay fixed: each
 * bundled edge becomes a polyline of subdivision points, and springs pull each point toward its
 * neighbors on the same edge while compatible edges pull it toward their points with the same
 * index. ApplyLayout hides edges that take no part and computes pairwise compatibility once from
 * the straight end-node segments. It then runs six cycles that halve the step size, double the
 * subdivision count and resubdivide the paths, stopping early on timeout or an abort request. The
 * pointContainers and compatibleEdges fields carry state between these steps. The final points are
 * simplified, written as edge paths, cleared of collinear bends and, where a descriptor asks for
 * it, bezier-fitted before the hidden edges return.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geometry;
using zaldaNia.Algorithms.Util;
using zaldaNia.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Layout;
using zaldaNia.Layout.Bundling;

namespace qAP9
{
  /// <summary>
  /// Bundles the edges of a graph with a force-directed approach while the node placement stays fixed.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Compatible edges attract the subdivision points of each other. The resulting paths are simplified and
  /// set as the control points of the edges. Edges whose bundle descriptor asks for it are fitted with bezier curves afterwards.
  /// </para>
  /// </remarks>
  public class ForceDirectedCurveLayout : AbstractLayoutStage
  {
    /// <summary>
    /// Started anew in each ApplyLayout call; both the compatibility pass and the simulation cycles
    /// measure elapsed time against timeLimit through it.
    /// </summary>
    private Timer timer;

    // the subdivision points of each edge, including the centers of its end nodes
    private MutablePoint[][] pointContainers;

    // for each edge the indices of the edges that are compatible with it
    private int[][] compatibleEdges;

    /// <summary>
    /// Holds the bundling strength and quality plus the default bundle descriptor; a strength or
    /// quality of zero makes ApplyLayout return without changes.
    /// </summary>
    private EdgeBundling edgeBundling;

    /// <summary>
    /// In milliseconds; the default is int.MaxValue milliseconds, roughly 24.8 days.
    /// </summary>
    private long timeLimit = int.MaxValue;

    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    /// <param name="coreLayout">The optional core layout.</param>
    public ForceDirectedCurveLayout([CanBeNull] ILayoutAlgorithm coreLayout = null) : base(coreLayout)
    {
      edgeBundling = new EdgeBundling(0.4, 1);
      // Marking the default descriptor as bundled makes every edge without its own descriptor take
      // part in the bundling.
      edgeBundling.DefaultBundleDescriptor.Bundled = true;
    }

    /// <summary>
    /// Gets or sets the maximum duration of the layout calculation in milliseconds.
    /// </summary>
    /// <exception cref="ArgumentException">If the given duration is negative.</exception>
    public virtual long MaximumDuration
    {
      get { return timeLimit; }
      set
      {
        // Zero is accepted: the time checks then trip as soon as any time has elapsed, though one
        // force iteration still runs.
        if (value < 0)
        {
          throw new ArgumentException("Negative maximum duration: " + value);
        }
        this.timeLimit = value;
      }
    }

    /// <summary>
    /// Returns the settings that control the strength and the quality of the bundling.
    /// </summary>
    [NotNull]
    public virtual EdgeBundling EdgeBundling
    {
      get { return edgeBundling; }
    }

    public override void ApplyLayout([NotNull] LayoutGraph graph)
    {
      PrepareOperation(graph);

      // Either factor at zero leaves the edge paths untouched, since nothing is hidden or
      // rewritten before this return.
      if (edgeBundling.BundlingStrength == 0d || edgeBundling.BundlingQuality == 0d)
      {
        return;
      }

      // hide self-loops, edges that are not bundled and edges whose end nodes share the same center
      var hider = new LayoutGraphHider(graph);
      IDataProvider bundleDescriptors = graph.GetDataProvider(EdgeBundling.EdgeBundleDescriptorDpKey);
      for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.Ok; cursor.Next())
      {
        Edge edge = cursor.Edge;
        if (edge.IsSelfLoop() || !GetBundleDescriptor(edge, bundleDescriptors).Bundled)
        {
          hider.Hide(edge);
          continue;
        }

        Node source = edge.Source;
        Node target = edge.Target;
        // Edges whose end centers coincide within 1e-06 on both axes are hidden too; they would
        // have no length and no direction for the compatibility and projection math.
        if (Math.Abs(graph.GetCenterX(source) - graph.GetCenterX(target)) < 1e-06
            && Math.Abs(graph.GetCenterY(source) - graph.GetCenterY(target)) < 1e-06)
        {
          hider.Hide(edge);
        }
      }

      // A double because it is scaled by two thirds after each cycle; with the constant 0.6666667
      // the second cycle's bound is 60.000003, so that loop runs 61 times.
      double iterations = 90d;
      // Example: a quality of 1 gives a first step size of 0.1, then 0.05, 0.025 and so on, halved
      // after each cycle.
      double stepSize = edgeBundling.BundlingQuality * 0.1;
      int subdivisions = 1;

      Edge[] edges = graph.GetEdgeArray();
      double[] edgeLengths = new double[edges.Length];
      YPoint[] sources = new YPoint[edges.Length];
      YPoint[] targets = new YPoint[edges.Length];
      // Each edge's straight segment between its end-node centers is fixed here and reused by
      // Subdivide and by every compatibility measure; Length clamps it to at least 1e-06.
      for (int s = 0; s < edges.Length; s++)
      {
        YPoint source = graph.GetCenter(edges[s].Source);
        sources[s] = source;
        YPoint target = graph.GetCenter(edges[s].Target);
        targets[s] = target;
        edgeLengths[s] = Length(source, target);
      }

      timer = new Timer();
      AbortHandler abortHandler = AbortHandler.CreateForGraph(graph);
      // Subdivide(1) must run before the compatibility pass and the force loops because it
      // allocates pointContainers with source center, midpoint and target center for each edge.
      Subdivide(subdivisions, sources, targets);
      ComputeCompatibleEdges(edges, edgeLengths, sources, targets, abortHandler);

      double[][] displacementsX = new double[edges.Length][];
      double[][] displacementsY = new double[edges.Length][];
      MutablePoint force = new MutablePoint();
      // Cycle by cycle the subdivision count goes 1, 2, 4, 8, 16, 32 while the step size halves,
      // so later cycles make smaller moves on denser polylines.
      for (int cycle = 0; cycle < 6; cycle++)
      {
        for (int iteration = 0; iteration < iterations; iteration++)
        {
          // All displacements are computed from the current positions before any point moves, so
          // the result does not depend on the order in which edges are visited.
          for (int s = 0; s < edges.Length; s++)
          {
            force.SetLocation(0d, 0d);
            displacementsX[s] = new double[subdivisions + 1];
            displacementsY[s] = new double[subdivisions + 1];
            CalculateForces(s, subdivisions, stepSize, force, displacementsX, displacementsY, edgeLengths);
          }

          for (int s = 0; s < edges.Length; s++)
          {
            // Index 0 and the last index hold the end-node centers and are skipped, which keeps
            // each path anchored at its nodes.
            for (int t = 1; t < subdivisions + 1; t++)
            {
              MutablePoint point = pointContainers[s][t];
              point.SetLocation(point.X + displacementsX[s][t], point.Y + displacementsY[s][t]);
            }
          }

          // This break only leaves the iteration loop; the same test after it also leaves the
          // cycle loop, so no further subdivision runs once time is up.
          if (timer.GetDuration() > timeLimit || abortHandler.IsStopRequested())
          {
            break;
          }
        }

        if (timer.GetDuration() > timeLimit || abortHandler.IsStopRequested())
        {
          break;
        }

        // These updates also run after the sixth cycle, so without an early break the paths leave
        // the loop resubdivided with a count of 64.
        stepSize /= 2d;
        subdivisions *= 2;
        iterations = 0.6666667 * iterations;
        Subdivide(subdivisions, sources, targets);
      }

      // create the final paths from the simplified point containers
      for (int s = 0; s < edges.Length; s++)
      {
        MutablePoint[] points = pointContainers[s];
        Edge edge = edges[s];
        // Epsilon 1 drops points lying within one unit of the chord they would be merged into; the
        // result repeats each split point, once at the end of the left part and once at the start
        // of the right part.
        List<MutablePoint> simplified = Simplify(points, 0, points.Length - 1, 1f);
        Node target = edge.Target;
        double targetX = graph.GetCenterX(target);
        double targetY = graph.GetCenterY(target);
        double minDistance = double.MaxValue;
        YList path = new YList();
        for (int t = 0; t < simplified.Count; t++)
        {
          MutablePoint point = simplified[t];
          double distance = point.Distance(targetX, targetY);
          // Only points strictly closer to the target center than every earlier kept point are
          // added, so the repeated split points from Simplify are dropped and the path never steps
          // back away from the target. The source center always passes first since minDistance
          // starts at double.MaxValue.
          if (distance < minDistance)
          {
            minDistance = distance;
            path.Add(new YPoint(point.X, point.Y));
          }
        }
        graph.SetPoints(edge, path);
      }

      // Collinear bends are removed before the curve fitting, so the bezier step works on the
      // reduced paths.
      new RemoveCollinearBendsStage().ApplyLayout(graph);
      ApplyCurveFitting(graph, bundleDescriptors);
      // Self-loops, unbundled edges and coincident-center edges are restored only after all paths
      // are written.
      hider.UnhideAll();
    }

    /// <summary>
    /// Edges whose bundle descriptor requests bezier fitting are flagged in a temporary hashed edge
    /// map registered under the stage's own affected-edges key; the map is removed right after, so
    /// the graph keeps no extra data provider, and when no edge asks for fitting the stage never
    /// runs.
    /// </summary>
    private void ApplyCurveFitting(LayoutGraph graph, IDataProvider bundleDescriptors)
    {
      var curveFitting = new CurveFittingLayoutStage(null);
      object affectedEdgesKey = curveFitting.AffectedEdgesDpKey;
      IEdgeMap affectedEdges = Maps.CreateHashedEdgeMap();
      bool anyAffected = false;
      for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.Ok; cursor.Next())
      {
        Edge edge = cursor.Edge;
        if (GetBundleDescriptor(edge, bundleDescriptors).BezierFitting)
        {
          affectedEdges.SetBool(edge, true);
          anyAffected = true;
        }
      }

      if (anyAffected)
      {
        graph.AddDataProvider(affectedEdgesKey, affectedEdges);
        curveFitting.ApplyLayout(graph);
        graph.RemoveDataProvider(affectedEdgesKey);
      }
    }

    // places the given number of subdivision points evenly along the current path of each edge
    private void Subdivide(int count, YPoint[] sources, YPoint[] targets)
    {
      // A count of one starts over: the containers are rebuilt from the straight end-node
      // segments, discarding any earlier points.
      if (count == 1)
      {
        pointContainers = new MutablePoint[sources.Length][];
      }

      var newPoints = new List<MutablePoint>();
      for (int s = 0; s < sources.Length; s++)
      {
        YPoint source = sources[s];
        YPoint target = targets[s];
        if (count == 1)
        {
          pointContainers[s] = new MutablePoint[3];
          pointContainers[s][0] = new MutablePoint(source.X, source.Y);
          pointContainers[s][1] = new MutablePoint((source.X + target.X) / 2d, (source.Y + target.Y) / 2d);
          pointContainers[s][2] = new MutablePoint(target.X, target.Y);
          continue;
        }

        MutablePoint[] points = pointContainers[s];
        double polylineLength = 0d;
        for (int t = 1; t < points.Length; t++)
        {
          polylineLength += points[t].Distance(points[t - 1].X, points[t - 1].Y);
        }

        // Points go at equal arc-length steps along the current polyline, not the straight
        // segment, so bends gained in earlier cycles are kept. Example: a polyline of length 90
        // with count 2 gives a step of 30 and new points at distances 30 and 60.
        double segmentLength = polylineLength / (count + 1);
        double remaining = segmentLength;
        newPoints.Clear();
        newPoints.Add(new MutablePoint(source.X, source.Y));
        for (int t = 1; t < points.Length; t++)
        {
          double previousX = points[t - 1].X;
          double previousY = points[t - 1].Y;
          double distance = points[t].Distance(previousX, previousY);
          // remaining is the distance still to travel to the next mark; with the strict comparison
          // a mark at a segment's end is placed at the start of the next segment, and one landing
          // on the target is not placed at all, as at distance 90 in the example.
          while (distance > remaining)
          {
            double ratio = remaining / distance;
            var inserted = new MutablePoint(previousX + ratio * (points[t].X - previousX), previousY + ratio * (points[t].Y - previousY));
            newPoints.Add(inserted);
            previousX = inserted.X;
            previousY = inserted.Y;
            distance -= remaining;
            remaining = segmentLength;
          }

          // The leftover part of this segment is subtracted so the next segment starts partway
          // toward the next mark.
          remaining -= distance;
        }

        newPoints.Add(new MutablePoint(target.X, target.Y));
        // ToArray copies the points, which lets newPoints be cleared and reused for the next edge.
        pointContainers[s] = newPoints.ToArray();
      }
    }

    private bool AreCompatible(int indexA, int indexB, YPoint[] sources, YPoint[] targets, double[] edgeLengths)
    {
      YPoint sourceA = sources[indexA];
      YPoint targetA = targets[indexA];
      YPoint sourceB = sources[indexB];
      YPoint targetB = targets[indexB];
      double lengthA = edgeLengths[indexA];
      double lengthB = edgeLengths[indexB];
      // The product of the four measures, each at most 1, must reach 1 - BundlingStrength; a
      // strength of 0.6, for example, accepts any pair with a product of at least 0.4, so a higher
      // strength pairs more edges.
      return AngleCompatibility(sourceA, targetA, sourceB, targetB, lengthA, lengthB)
             * ScaleCompatibility(lengthA, lengthB)
             * PositionCompatibility(sourceA, targetA, sourceB, targetB, lengthA, lengthB)
             * VisibilityCompatibility(sourceA, targetA, sourceB, targetB) >= 1d - edgeBundling.BundlingStrength;
    }

    private double AngleCompatibility(YPoint sourceA, YPoint targetA, YPoint sourceB, YPoint targetB, double lengthA, double lengthB)
    {
      double dxA = targetA.X - sourceA.X;
      double dyA = targetA.Y - sourceA.Y;
      double dxB = targetB.X - sourceB.X;
      double dyB = targetB.Y - sourceB.Y;
      // Absolute cosine of the angle between the edge directions: 1 for parallel or antiparallel
      // edges, 0 for perpendicular ones.
      return Math.Abs((dxA * dxB + dyA * dyB) / (lengthA * lengthB));
    }

    private double ScaleCompatibility(double lengthA, double lengthB)
    {
      double average = (lengthA + lengthB) / 2d;
      // Equal lengths give 1; lengths 100 and 300 give an average of 200 and 2 / (200/100 +
      // 300/200) = 2 / 3.5, about 0.57.
      return 2d / (average / Math.Min(lengthA, lengthB) + Math.Max(lengthA, lengthB) / average);
    }

    private double PositionCompatibility(YPoint sourceA, YPoint targetA, YPoint sourceB, YPoint targetB, double lengthA, double lengthB)
    {
      YPoint midA = new YPoint((sourceA.X + targetA.X) / 2d, (sourceA.Y + targetA.Y) / 2d);
      YPoint midB = new YPoint((sourceB.X + targetB.X) / 2d, (sourceB.Y + targetB.Y) / 2d);
      double average = (lengthA + lengthB) / 2d;
      // With an average length of 100 and midpoints 100 apart the result is 0.5, falling toward 0
      // as the edges drift apart.
      return average / (average + midA.DistanceTo(midB));
    }

    private double VisibilityCompatibility(YPoint sourceA, YPoint targetA, YPoint sourceB, YPoint targetB)
    {
      // Taking the smaller of the two directed visibilities makes the measure symmetric in A and
      // B.
      return Math.Min(Visibility(sourceA, targetA, sourceB, targetB), Visibility(sourceB, targetB, sourceA, targetA));
    }

    private double Visibility(YPoint sourceA, YPoint targetA, YPoint sourceB, YPoint targetB)
    {
      // B's endpoints are projected onto the line through A; the value is 1 when A's midpoint sits
      // at the center of that projection and reaches 0 once their distance is half the projected
      // length or more.
      YPoint projectedSource = ProjectOnLine(sourceA, targetA, sourceB);
      YPoint projectedTarget = ProjectOnLine(sourceA, targetA, targetB);
      YPoint projectedMid = new YPoint((projectedSource.X + projectedTarget.X) / 2d, (projectedSource.Y + projectedTarget.Y) / 2d);
      YPoint mid = new YPoint((sourceA.X + targetA.X) / 2d, (sourceA.Y + targetA.Y) / 2d);
      return Math.Max(0d, 1d - 2d * mid.DistanceTo(projectedMid) / projectedSource.DistanceTo(projectedTarget));
    }

    // projects the point onto the line through lineStart and lineEnd
    private YPoint ProjectOnLine(YPoint lineStart, YPoint lineEnd, YPoint point)
    {
      double x1 = lineStart.X;
      double y1 = lineStart.Y;
      double x2 = lineEnd.X;
      double y2 = lineEnd.Y;
      double length = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
      // r is the dot product of point minus lineStart with the line direction over the squared
      // length; for the line from (0,0) to (10,0) and the point (3,5) it is 0.3, giving (3,0).
      // Values of r outside 0 to 1 land beyond the endpoints, since the whole line is used.
      double r = ((y1 - point.Y) * (y1 - y2) - (x1 - point.X) * (x2 - x1)) / (length * length);
      return new YPoint(x1 + r * (x2 - x1), y1 + r * (y2 - y1));
    }

    private void ComputeCompatibleEdges(Edge[] edges, double[] edgeLengths, YPoint[] sources, YPoint[] targets, AbortHandler abortHandler)
    {
      EdgeList[] compatible = new EdgeList[edges.Length];
      compatibleEdges = new int[edges.Length][];
      for (int s = 0; s < edges.Length; s++)
      {
        compatible[s] = new EdgeList();
      }

      // Each unordered pair is checked once and recorded in both lists; the pass stops at 80
      // percent of the time limit, leaving later edges with only the pairs found so far.
      for (int s = 0; s < edges.Length - 1; s++)
      {
        Edge edge = edges[s];
        if (timer.GetDuration() > timeLimit * 0.8 || abortHandler.IsStopRequested())
        {
          break;
        }

        for (int t = s + 1; t < edges.Length; t++)
        {
          if (AreCompatible(s, t, sources, targets, edgeLengths))
          {
            compatible[s].Add(edges[t]);
            compatible[t].Add(edge);
          }
        }
      }

      for (int s = 0; s < compatible.Length; s++)
      {
        EdgeList list = compatible[s];
        if (list != null)
        {
          int[] indices = new int[list.Count];
          int k = 0;
          for (ListCell cell = list.FirstCell; cell != null; cell = cell.Succ())
          {
            // Stored edge Index values are read back by ApplyElectrostaticForce as positions in
            // pointContainers, so they must match the order of the edge array.
            indices[k++] = ((Edge)cell.Info).Index;
          }
          compatibleEdges[s] = indices;
        }
      }
    }

    private void CalculateForces(int edgeIndex, int subdivisions, double stepSize, MutablePoint force, double[][] displacementsX,
        double[][] displacementsY, double[] edgeLengths)
    {
      // The spring constant shrinks with edge length and subdivision count; for an edge of length
      // 100 with 1 subdivision it is 0.1 / 200 = 0.0005.
      double springConstant = 0.1 / (edgeLengths[edgeIndex] * (subdivisions + 1));
      for (int t = 1; t < subdivisions + 1; t++)
      {
        force.SetLocation(0d, 0d);
        ApplySpringForce(edgeIndex, t, springConstant, stepSize, force);
        ApplyElectrostaticForce(edgeIndex, t, stepSize, force);
        displacementsX[edgeIndex][t] = force.X;
        displacementsY[edgeIndex][t] = force.Y;
      }
    }

    private void ApplySpringForce(int edgeIndex, int index, double springConstant, double stepSize, MutablePoint force)
    {
      MutablePoint previous = pointContainers[edgeIndex][index - 1];
      MutablePoint point = pointContainers[edgeIndex][index];
      MutablePoint next = pointContainers[edgeIndex][index + 1];
      // The pull is the sum of the vectors to both neighbors, so a point midway on a straight line
      // between them feels none and a bent point is drawn back toward that line.
      double moveX = (previous.X - point.X + next.X - point.X) * springConstant;
      double moveY = (previous.Y - point.Y + next.Y - point.Y) * springConstant;
      force.SetLocation(stepSize * moveX, stepSize * moveY);
    }

    private void ApplyElectrostaticForce(int edgeIndex, int index, double stepSize, MutablePoint force)
    {
      MutablePoint point = pointContainers[edgeIndex][index];
      double sumX = 0d;
      double sumY = 0d;
      // Each compatible edge adds a unit vector from this point toward the point with the same
      // index on that edge, so the pull does not grow or fade with distance; the sum is scaled by
      // stepSize and added to the spring part already in force.
      for (int s = 0; s < compatibleEdges[edgeIndex].Length; s++)
      {
        int other = compatibleEdges[edgeIndex][s];
        if (edgeIndex == other)
        {
          continue;
        }

        MutablePoint otherPoint = pointContainers[other][index];
        double dx = otherPoint.X - point.X;
        double dy = otherPoint.Y - point.Y;
        // Points closer than 1e-06 on both axes are skipped, which avoids dividing by a zero
        // distance.
        if (Math.Abs(dx) > 1e-06 || Math.Abs(dy) > 1e-06)
        {
          double factor = 1d / point.Distance(otherPoint.X, otherPoint.Y);
          sumX += dx * factor;
          sumY += dy * factor;
        }
      }

      force.SetLocation(force.X + stepSize * sumX, force.Y + stepSize * sumY);
    }

    private static double Length(YPoint pointA, YPoint pointB)
    {
      // The 1e-06 floor keeps the divisions by length in the angle measure and the spring constant
      // finite.
      return Math.Max(pointA.DistanceTo(pointB), 1e-06);
    }

    // simplifies the polyline between the given indices, keeping points farther than epsilon from the connecting segment
    private static List<MutablePoint> Simplify(MutablePoint[] points, int first, int last, float epsilon)
    {
      float maxDistance = 0f;
      int maxIndex = first;
      var result = new List<MutablePoint>();
      for (int i = first + 1; i < last; i++)
      {
        float distance = (float)Geom.DistanceToLineSegment(points[i].X, points[i].Y, points[first].X, points[first].Y, points[last].X, points[last].Y);
        if (distance > maxDistance)
        {
          maxIndex = i;
          maxDistance = distance;
        }
      }

      // Douglas-Peucker split: the interior point farthest from the first-to-last segment becomes
      // a split point when its float distance exceeds epsilon; otherwise only the two ends are
      // kept.
      if (maxDistance > epsilon)
      {
        List<MutablePoint> firstPart = Simplify(points, first, maxIndex, epsilon);
        List<MutablePoint> secondPart = Simplify(points, maxIndex, last, epsilon);
        result.AddRange(firstPart);
        result.AddRange(secondPart);
      }
      else
      {
        result.Add(points[first]);
        result.Add(points[last]);
      }

      return result;
    }

    private EdgeBundleDescriptor GetBundleDescriptor(Edge edge, IDataProvider bundleDescriptors)
    {
      // Falls back to the default bundle descriptor when no provider is registered or it holds
      // nothing for this edge.
      if (bundleDescriptors != null && bundleDescriptors.Get(edge) != null)
      {
        return (EdgeBundleDescriptor)bundleDescriptors.Get(edge);
      }
      return EdgeBundling.DefaultBundleDescriptor;
    }
  }
}
