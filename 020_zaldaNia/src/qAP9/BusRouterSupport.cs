/*
 * Turns bus-edge paths into orthogonal point lists and supplies the geometry, snapping, grouping
 * and graph-building helpers the bus router works with. CreateBusStructures groups bus edges by
 * descriptor id into BusStructure objects. Each BusStructure keeps one SweepNode per node and id
 * pair, and a ProjectionQueue holding the sweep nodes that have no projection yet. SegmentGraph
 * merges orthogonal paths: AddPath turns each segment into SweepEvent objects filed by coordinate,
 * Build sweeps them into graph edges, splits edges at crossings and removes straight bends, and
 * Run then cuts the graph down to a weighted tree and orients it from a root. Most comparisons
 * share the tolerance EPS, which is 0.1 to the fourth power, about 0.0001.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
  /// <summary>
  /// Internal helper class for BusRouter.
  /// </summary>
  internal class BusRouterSupport
  {
    /// <summary>
    /// Nothing creates an instance of this class; its helpers are static and its nested types are
    /// used directly.
    /// </summary>
    private BusRouterSupport()
    {
    }

    /// <summary>
    /// Walks the deduplicated segments of the edge's path and returns the corner points of an
    /// axis-parallel polyline, or null when the path has no segment. last is the pending corner
    /// that has not been emitted yet. horizontal records the IsHorizontal state of the run that
    /// started at last. Segments that continue that run match none of the branches, so they are
    /// absorbed without adding a point.
    /// </summary>
    public static qqOh d(Edge edge, LqyC graph)
    {
      qqOh points = new qqOh();

      bool horizontal = false;
      fhpl last = null;
      AA4F current = null;

      // GetSegs returns an empty array when the cleaned path has at most one point (EhpF() <= 1),
      // so this method returns null instead of an empty list.
      AA4F[] origPath = GetSegs(edge, graph);
      if (origPath.Length == 0)
      {
        return null;
      }

      for (int i = 0; i < origPath.Length; ++i)
      {
        current = origPath[i];
        // The first segment opens the run at its mjxT end and fixes the initial direction flag.
        if (last == null)
        {
          last = current.mjxT;
          horizontal = IsHorizontal(current);
        }
        else if ((IsHorizontal(current) && !horizontal) ||
           (IsVertical(current) && horizontal))
        {
          // On a change of direction, the pending corner is emitted and the next corner takes one
          // coordinate from last and the other from the current segment's mjxT. For example, with
          // horizontal set, last (2,3) and mjxT (7,9), the corner is (2,9); with horizontal clear
          // it is (7,3).
          fhpl nextLast;
          if (horizontal)
          {
            nextLast = new fhpl(last.X, current.mjxT.Y);
          }
          else
          {
            nextLast = new fhpl(current.mjxT.X, last.Y);
          }
          points.Add(last);
          last = nextLast;
          horizontal = !horizontal;
        }
        else if (!IsAxisOrthogonal(current))
        {
          // An oblique segment, which is neither horizontal nor vertical, anchors the next corner
          // at its djx6 end instead of its mjxT end.
          fhpl lastPoint = current.djx6;

          AA4F succ = (i + 1 < origPath.Length) ? origPath[i + 1]
              : null;

          // lastCornerUsed is true only when a following segment exists and its IsHorizontal state
          // differs from the current flag. When it is true, the corner can sit exactly on the end
          // coordinate, because the following segment itself provides the turn.
          bool lastCornerUsed = (succ != null && IsHorizontal(succ)
              != horizontal);

          // check, if angle at lastPoint is 90 degree, otherwise
          // compromise.
          fhpl nextLastPoint;
          if (lastCornerUsed)
          {
            nextLastPoint = (horizontal) ? new fhpl(last.X,
                lastPoint.Y) : new fhpl(lastPoint.X, last.Y);
          }
          else
          {
            // Otherwise the corner moves back by half of the segment's extent on the changing
            // axis. For example, an end Y of 10 with Wjxg() of 4 gives a corner Y of 8.
            nextLastPoint = (horizontal) ? new fhpl(last.X,
                lastPoint.Y - current.Wjxg() / 2)
                : new fhpl(lastPoint.X - current.zjxd() / 2
                    , last.Y);
          }
          points.Add(last);
          last = nextLastPoint;
          horizontal = !horizontal;
        }
      }
      // After the loop, the pending corner and the last segment's djx6 end close the list. current
      // cannot be null here because the empty case returned earlier.
      points.Add(last);
      points.Add(current.djx6);
      return points;
    }

    /// <summary>
    /// Removes consecutive duplicate points from the edge's path first, then copies the path's
    /// segments into an array, keeping the cursor order.
    /// </summary>
    private static AA4F[] GetSegs(Edge edge, LqyC graph)
    {
        mhpm path = getBusRoute(graph.hja6(edge));
        if (path.EhpF() <= 1)
        {
            return new AA4F[0];
        }

        ohmq segments = path.ShpT();
        AA4F[] result = new AA4F[segments.lj5o];
        int i = 0;
        // The array is sized from lj5o, and each item the cursor visits fills the next slot.
        while (segments.vj5N())
        {
            result[i] = segments.xYv3;
            segments.fj57();
            i++;
        }
        return result;
    }

    /// <summary>
    /// Returns a copy of the given path without consecutive duplicate points.
    /// </summary>
    private static mhpm getBusRoute(mhpm edges)
    {
        // A null path and a path with EhpF() of at most 1 come back as the same object, not as a
        // copy.
        if (edges == null)
        {
            return edges;
        }

        if (edges.EhpF() <= 1)
        {
            return edges;
        }
        else
        {
            Lqf3 flat = new Lqf3(edges.EhpF());
            fhpl last = null;
            qhmN it = edges.Points();
            while (it.vj5N())
            {
                fhpl p = it.CjDf;
                // Duplicates are detected with Equals, which is exact with no EPS tolerance. last
                // is updated even for skipped points, so a run such as A,A,A,B collapses to A,B.
                if (last != null && last.Equals(p))
                {
                    // skip the point
                }
                else
                {
                    flat.Add(p);
                }
                last = p;
                it.fj57();
            }

            return new mhpm((IList<object>)flat);
        }
    }

    private static bool IsHorizontal(AA4F current)
    {
        // A segment counts as horizontal when zjxd() is within EPS of zero. A segment with both
        // zjxd() and Wjxg() near zero counts as horizontal and vertical at the same time.
        return System.Math.Abs(current.zjxd()) < EPS;
    }

    private static bool IsVertical(AA4F current)
    {
        return System.Math.Abs(current.Wjxg()) < EPS;
    }

    private static bool IsAxisOrthogonal(AA4F current)
    {
        // The segment is axis-parallel if either test holds. Method d uses this to send segments
        // that are neither into its oblique-segment branch.
        return IsVertical(current) || IsHorizontal(current);
    }

    /// <summary>
    /// Returns <code>false</code> if two consecutive points of the path differ in both coordinates.
    /// </summary>
    internal static bool isOrthogonalPath(qqOh path)
    {
        fhpl last = null;
        WVYw it = path.Cursor();
        while (it.vj5N())
        {
            fhpl current = (fhpl)it.sj55;
            if (last != null)
            {
                // A step fails only when both coordinates differ by more than EPS, so (0,0)
                // followed by (0.00005, 5) still passes. Empty paths and one-point paths return
                // true.
                if (System.Math.Abs(last.rhp3 - current.rhp3) > EPS
                    && System.Math.Abs(last.LhpO - current.LhpO) > EPS)
                {
                    return false;
                }
            }
            last = current;
            it.fj57();
        }

        return true;
    }

    /// <summary>
    /// Accepts an edge when its first and last segments are axis-parallel and every inner step is
    /// axis-parallel or diagonal, with each turn passing the right-angle, octilinear or
    /// straight-angle test. All tolerances inside the loop are 0.01, which is much coarser than
    /// EPS.
    /// </summary>
    internal static bool isOrthogonal(Edge edge, LqyC graph)
    {
        fhpl[] points = getNormalizedPoints(edge, graph);

        // Fewer than two distinct points leaves no segment to check, so the method returns false.
        if (points.Length >= 2 && IsAxisOrthogonal(points[0], points[1])
            && IsAxisOrthogonal(points[points.Length - 2], points[points.Length - 1]))
        {
            // The vectors are built from consecutive point pairs in the same argument order, so
            // Angle always compares vectors with the same orientation. The first segment serves
            // only as the initial previous vector.
            nhpx previous = new nhpx(points[1], points[0]);
            for (int i = 1; i < points.Length - 1; i++)
            {
                double xDist = System.Math.Abs(points[i].X - points[i + 1].X);
                double yDist = System.Math.Abs(points[i].Y - points[i + 1].Y);
                // Steps shorter than 0.01 on both axes are skipped and previous is kept, so a tiny
                // jog does not count as a turn.
                if (xDist <= 0.01 && yDist <= 0.01)
                {
                    continue;
                }
                // neither axis-parallel nor diagonal
                if (xDist > 0.01 && yDist > 0.01 && System.Math.Abs(xDist - yDist) > 0.01)
                {
                    return false;
                }

                nhpx current = new nhpx(points[i + 1], points[i]);
                double angle = Angle(previous, current);
                if (!IsRightAngle(angle) && !IsOctilinearAngle(angle) && !IsStraightAngle(angle))
                {
                    return false;
                }
                previous = current;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Copies the points of the given edge's path and removes consecutive points with same position
    /// to make angle checks easier
    /// </summary>
    private static fhpl[] getNormalizedPoints(Edge edge, LqyC graph)
    {
      // Keeps a point only when it lies more than EPS from the previous point. last is updated
      // even for dropped points, so on one axis the values 0, 0.00006 and 0.00012 keep only 0:
      // each later value is compared with its predecessor, not with the kept point.
      Lqf3 points = new Lqf3();

      fhpl last = null;
      qhmN it = graph.hja6(edge).Points();

      while (it.vj5N())
      {
        fhpl current = it.CjDf;
        if (last == null || fhpl.Distance(last, current) > EPS)
        {
          points.Add(current);
        }
        last = current;
        it.fj57();
      }

      // The list is copied through ru into an array sized to its count.
      return (fhpl[])points.ru(new fhpl[points.get_Count()]);
    }

    /// <summary>
    /// Checks whether the two points share (nearly) the same x or y coordinate.
    /// </summary>
    internal static bool IsAxisOrthogonal(fhpl a, fhpl b)
    {
      // The test passes when either coordinate matches within EPS. A pair that is equal in both
      // coordinates also passes.
      return (System.Math.Abs(a.rhp3 - b.rhp3) < EPS || System.Math.Abs(a.LhpO - b.LhpO) < EPS);
    }

    /// <summary>
    /// Calculates the angle between the two vectors
    /// </summary>
    private static double Angle(nhpx a, nhpx b)
    {
        // Measures b against a reversed. Results above π are folded to 2π minus the angle, so a
        // value of 3π/2 comes back as π/2. IsStraightAngle expects π for a step that continues
        // straight on.
        double angle = nhpx.Angle(b, new nhpx(-a.X, -a.Y));
        if (angle > System.Math.PI)
        {
            return 2 * System.Math.PI - angle;
        }
        return angle;
    }

    private static bool IsRightAngle(double angle)
    {
        // Open interval of ±0.01 radians around π/2. For example, 1.575 passes because it lies
        // about 0.004 away.
        return angle - 0.01 < System.Math.PI / 2 && angle + 0.01 > System.Math.PI / 2;
    }

    private static bool IsOctilinearAngle(double angle)
    {
        // Same ±0.01 window as the other angle tests, centred on the fixed constant.
        return angle - 0.01 < 2.356194490192345 && angle + 0.01 > 2.356194490192345;
    }

    private static bool IsStraightAngle(double angle)
    {
        // Same ±0.01 window, centred on π.
        return angle - 0.01 < System.Math.PI && angle + 0.01 > System.Math.PI;
    }

    /// <summary>
    /// Groups the given bus edges into bus structures by their bus id.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="busses">The bus edges.</param>
    /// <param name="descriptors">The bus descriptors of the edges.</param>
    /// <returns>The bus structures in sorted order.</returns>
    internal static BusStructure[] CreateBusStructures(LqyC graph, fqJR busses, IDataProvider descriptors)
    {
      // busMap finds the BusStructure for a descriptor id. allBusses keeps every structure once,
      // in creation order, before Eqfc.c is applied.
      Bqwq busMap = new Bqwq();
      Lqf3 allBusses = new Lqf3();

      for (
          busses.nj5c(); busses.vj5N();
          busses.fj57())
      {
        Edge hedgeOnBus = busses.SjnK;
        // An edge without a descriptor gets a new PlTG built from a new object, and that
        // descriptor's FjzW decides which bus it joins.
        PlTG desc = (descriptors != null && descriptors.Get(hedgeOnBus) != null)
            ? (PlTG)descriptors.Get(hedgeOnBus) :
                new PlTG(new object());

        BusStructure wdata;

        if (!busMap.ContainsKey(desc.FjzW))
        {
          wdata = new BusStructure(graph, desc.FjzW);
          busMap.set_Item(desc.FjzW, wdata);
          allBusses.Add(wdata);
        }
        else
        {
          wdata = (BusStructure)busMap.get_Item(desc.FjzW);
        }

        // BusStructure.AddEdge throws ArgumentException when the edge is already in that bus, so a
        // cursor that yields the same edge twice for one bus id aborts the grouping.
        wdata.AddEdge(hedgeOnBus, desc);
      }

      Eqfc.c(allBusses);

      return (BusStructure[])allBusses.ru(new BusStructure[allBusses.get_Count()]);
    }

    /// <returns>The bus level in the given graph or 0.</returns>
    internal static int GetBusLevel(zaldaNia.Algorithms.Graph graph)
    {
        // Returns 0 when the graph has no entry under DebugInfoDpKey. Otherwise it reads the
        // integer stored under "LEVEL".
        if (graph.ijb7(DebugInfoDpKey) == null)
        {
            return 0;
        }
        return graph.ijb7(DebugInfoDpKey).GetInt("LEVEL");
    }

    internal static void AddAll(ICollection<object> target, ICollection<object>[] collections)
    {
        // A null array adds nothing. Entries inside the array are passed to mqf8.b without any
        // null check.
        if (collections != null)
        {
            for (int i = 0; i < collections.Length; i++)
            {
                mqf8.b<object>(target, (IEnumerable<object>)collections[i]);
            }
        }
    }

    internal static void MarkAll(CAMh map, qqOh items)
    {
        // Sets true for each item. Entries of the map for other keys keep their current values.
        WVYw cursor = items.Cursor();
        while (cursor.vj5N())
        {
            map.SetBool(cursor.sj55, true);
            cursor.fj57();
        }
    }

    /// <summary>
    /// Returns the given points in reverse order.
    /// </summary>
    /// <param name="points">source points</param>
    /// <returns>reversed points</returns>
    internal static fhpl[] Reverse(fhpl[] points)
    {
        // Writes into a new array and leaves the input unchanged. For example, {A,B,C} gives
        // {C,B,A}, and an empty array gives an empty array.
        fhpl[] newPoints = new fhpl[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            newPoints[points.Length - 1 - i] = points[i];
        }
        return newPoints;
    }

    /// <returns>true, iff all edge segments of the graph are axis-parallel.</returns>
    internal static bool IsOrthogonal(LqyC graph)
    {
      // Checks every consecutive point pair on every edge path. A pair fails only when both
      // coordinates differ by EPS or more, and an edge with fewer than two points passes.
      for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
      {
        fhpl[] path = graph.hja6(edges.SjnK).Fhp9();
        for (int i = 1; i < path.Length; i++)
        {
          fhpl p1 = path[i - 1];
          fhpl p2 = path[i];
          if (!isEqual(p1.rhp3, p2.rhp3) && !isEqual(p1.LhpO, p2.LhpO))
          {
            return false;
          }
        }
      }

      return true;
    }

    internal static bool isEqual(double d, double e)
    {
      // Strictly less than EPS, so values exactly 0.0001 apart count as different.
      return System.Math.Abs(d - e) < EPS;
    }

    internal static int Compare(double a, double b)
    {
        // Uses double.CompareTo, which orders NaN before every number and treats two NaNs as
        // equal.
        return a.CompareTo(b);
    }

    internal static double CeilCoarse(double value)
    {
        // The coarse helpers pass 1 as the second argument to FAMP, while Normalize(double) passes
        // 3.
        return FAMP.c(value, 1);
    }

    internal static double FloorCoarse(double value)
    {
        return FAMP.b(value, 1);
    }

    internal static double RoundCoarse(double value)
    {
        return FAMP.a(value, 1);
    }

    internal static double Normalize(double value)
    {
        // The point, size, array and line overloads below all build on this method, so values
        // normalized the same way compare equal. Dictionary and set lookups on points rely on
        // that.
        return FAMP.a(value, 3);
    }

    internal static fhpl Normalize(fhpl point)
    {
        // Returns a new point built from the normalized rhp3 and LhpO.
        return new fhpl(Normalize(point.rhp3), Normalize(point.LhpO));
    }

    internal static Bhm5 Normalize(Bhm5 size)
    {
        return new Bhm5(Normalize(size.Width), Normalize(size.Height));
    }

    /// <summary>
    /// Changes the array in place and returns the same array. A null array returns null.
    /// </summary>
    internal static fhpl[] Normalize(fhpl[] points)
    {
        if (points != null)
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = Normalize(points[i]);
            }
            return points;
        }
        return null;
    }

    internal static PA5Z Normalize(PA5Z line)
    {
        // Builds a new line from its four accessor values, each normalized.
        return new PA5Z(Normalize(line.b()), Normalize(line.c()), Normalize(line.e()), Normalize(line.f()));
    }

    /// <summary>
    /// Returns the first or last segment of the given points if it is axis-parallel, otherwise <code>null</code>.
    /// </summary>
    internal static PA5Z GetEndSegment(fhpl[] points, bool atStart)
    {
        fhpl first;
        fhpl second;
        // Needs at least two points. atStart picks the first pair; otherwise first is the last
        // point and second is the point before it, so the end segment is read from the end inward.
        if (atStart)
        {
            first = new fhpl(points[0].X, points[0].Y);
            second = new fhpl(points[1].X, points[1].Y);
        }
        else
        {
            first = new fhpl(points[points.Length - 1].X, points[points.Length - 1].Y);
            second = new fhpl(points[points.Length - 2].X, points[points.Length - 2].Y);
        }
        // Uses exact comparison: a segment counts as axis-parallel only if one coordinate is
        // identical, with no EPS tolerance.
        return (first.X != second.X && first.Y != second.Y) ? (PA5Z)null : new PA5Z(first, second);
    }

    /// <summary>
    /// Inflates the bounds of the given line by a given amount.
    /// </summary>
    internal static DqDb Inflate(PA5Z line, double inflate)
    {
        // Uses the smaller of b() and e() minus inflate as the first coordinate, and the absolute
        // difference plus twice inflate as the width. For example, b() 5, e() 1 and inflate 1 give
        // 0 and 6.
        return new DqDb(System.Math.Min(line.b(), line.e()) - inflate, System.Math.Min(line.c(), line.f()) - inflate,
            (System.Math.Abs(line.e() - line.b()) + 2 * inflate), System.Math.Abs(line.f() - line.c()) + 2 * inflate);
    }

    internal static DqDb Inflate(double x, double y, double width, double height, double inflate)
    {
        return new DqDb(x - inflate, y - inflate, width + 2 * inflate, height + 2 * inflate);
    }

    /// <summary>
    /// Returns a segment with endpoints that have been enlarged (or shrinked for negative
    /// values) by the given amount.
    /// </summary>
    /// <param name="p1">The first end point.</param>
    /// <param name="p2">The second end point.</param>
    /// <param name="inflate">the amount the source line is enlarged by at both endpoints.</param>
    /// <returns>the enlarged line.</returns>
    internal static AA4F Enlarge(fhpl p1, fhpl p2, double inflate)
    {
        // With zero inflate the endpoints are returned as given. Otherwise the result always runs
        // from the smaller to the larger coordinate.
        if (isEqual(inflate, 0))
        {
            return new AA4F(p1, p2);
        }
        // Points with equal Y within EPS are treated as horizontal. Any other pair is treated as
        // vertical at p1.X. For example, (4,2) and (1,2) with inflate 0.5 give (0.5,2) to (4.5,2).
        if (isEqual(p1.Y, p2.Y))
        {
            double minx = System.Math.Min(p1.X, p2.X);

            double maxx = System.Math.Max(p1.X, p2.X);
            return new AA4F(
              new fhpl(minx - inflate, p1.Y),
              new fhpl(maxx + inflate, p1.Y)
            );
        }
        else
        {
            double miny = System.Math.Min(p1.Y, p2.Y);
            double maxy = System.Math.Max(p1.Y, p2.Y);
            return new AA4F(
              new fhpl(p1.X, miny - inflate),
              new fhpl(p1.X, maxy + inflate)
            );
        }
    }

    /// <summary>
    /// Computes the intersection between two lines given in normalized coordinates.
    /// </summary>
    /// <param name="rNorm1">The first normalized line.</param>
    /// <param name="rNorm2">The second normalized line.</param>
    /// <param name="includeEndpoints">If <code>true</code>, intersections at the first line's end points are accepted.</param>
    /// <returns>the intersection of the lines or <code>null</code> if no such intersection exists.</returns>
    internal static fl0g Intersect(PA5Z rNorm1, PA5Z rNorm2, bool includeEndpoints)
    {
        // The intersection is computed only when rNorm1.a(rNorm2) returns true; otherwise the
        // result is null.
        if (rNorm1.a(rNorm2))
        {
            double ld1x = rNorm1.e() - rNorm1.b();
            double ld1y = rNorm1.f() - rNorm1.c();
            double ld2x = rNorm2.e() - rNorm2.b();
            double ld2y = rNorm2.f() - rNorm2.c();

            // div is the cross product of the two direction vectors. An exact zero means the lines
            // are parallel and there is no single crossing.
            double div = ld2x * ld1y - ld2y * ld1x;
            if (div == 0)
            {
                // parallel lines
                return null;
            }

            // lambda1 is the parameter along rNorm1. If rNorm1's b(),c(),e(),f() are 0,0,4,0 and
            // rNorm2's are 2,−1,2,1, then div is −8, lambda1 is 0.5 and the result is (2,0).
            double lambda1 = (ld2x * (rNorm2.c() - rNorm1.c()) + ld2y * (rNorm1.b() - rNorm2.b()))
                / div;

            // The endpoint test compares lambda1 with 0 and 1 within EPS, so the tolerance is
            // relative to rNorm1's length rather than an absolute distance.
            if (!includeEndpoints && (isEqual(lambda1, 0) || isEqual(lambda1, 1)))
            {
                return null;
            }

            return new fl0g(rNorm1.b() + lambda1 * ld1x, rNorm1.c() + lambda1 * ld1y);
        }
        return null;
    }

    /// <summary>
    /// Computes the coordinates along the given axis-parallel line at which the given perpendicular
    /// segments cross it.
    /// </summary>
    /// <param name="rNorm">The normalized line.</param>
    /// <param name="segments">The normalized segments.</param>
    /// <returns>the crossing coordinates.</returns>
    internal static double[] GetCrossingCoordinates(PA5Z rNorm, ICollection<object> segments)
    {
        // Orientation uses exact equality. A zero-length line is both horizontal and vertical, and
        // a line that is neither gives an empty array.
        bool horizontal = rNorm.c() == rNorm.f();
        bool vertical = rNorm.b() == rNorm.e();
        if (horizontal || vertical)
        {
            Lqf3 intersections = new Lqf3();
            IIterator it = mqf8.c<object>(segments);
            while (it.HasNext())
            {
                PA5Z segment = (PA5Z)it.Next();
                bool segmentHorizontal = segment.c() == segment.f();
                bool segmentVertical = segment.b() == segment.e();
                // Only axis-parallel segments perpendicular to rNorm are intersected, so parallel
                // and zero-length segments are skipped.
                if ((segmentHorizontal || segmentVertical)
                    && !(horizontal && segmentHorizontal)
                    && !(vertical && segmentVertical))
                {
                    fl0g intersection = Intersect(segment, rNorm, true);
                    if (intersection != null)
                    {
                        intersections.Add(GetCoordinate(intersection, horizontal));
                    }
                }
            }
            return ToDoubleArray((ICollection<object>)intersections);
        }
        else
        {
            return new double[0];
        }
    }

    /// <summary>
    /// returns the four line segments that form the given rectangle.
    /// </summary>
    /// <param name="rect">the rectangle.</param>
    /// <returns>four normalized segments joining the rectangle's corners.</returns>
    internal static PA5Z[] GetSides(eAYX rect)
    {
        // the four corner points of the rect
        fhpl p1 = new fhpl(rect.X, rect.Y);
        fhpl p2 = new fhpl(rect.X + rect.Aj2A, rect.Y);
        fhpl p3 = new fhpl(rect.X + rect.Aj2A, rect.Y + rect.Vj2V);
        fhpl p4 = new fhpl(rect.X, rect.Y + rect.Vj2V);

        // The last two sides start at p4 and p1, so each side runs from the smaller to the larger
        // coordinate when Aj2A and Vj2V are non-negative.
        return new PA5Z[] {
            new PA5Z(p1, p2),
            new PA5Z(p2, p3),
            new PA5Z(p4, p3),
            new PA5Z(p1, p4) };
    }

    /// <summary>
    /// Moves the point <code>to</code> along the line through <code>from</code> by <code>by</code> length.
    /// </summary>
    internal static fhpl MoveBy(fhpl from, fhpl to, double by)
    {
        nhpx d = new nhpx(from, to);
        // When by is at least the distance bjxM(), the call returns to unchanged.
        if (d.bjxM() <= by)
        {
            return to;
        }

        // The vector is scaled by (length − by) / length before it is added to to. For example, a
        // length of 10 and by of 3 give a factor of 0.7.
        d.EjfS((d.bjxM() - by) / d.bjxM());
        return nhpx.Add(to, d);
    }

    internal static double Snap(double value, int offset, double step)
    {
        // A null direction selects rounding to the nearest grid value.
        return Snap(value, offset, step, default(bool?));
    }

    internal static double Snap(double value, int offset, double step, bool roundUp)
    {
        return Snap(value, offset, step, new bool?(roundUp));
    }

    /// <summary>
    /// Snaps the given value to the grid given by offset and step. Without a rounding direction
    /// the nearest grid value is returned, otherwise the grid value below or above.
    /// </summary>
    private static double Snap(double value, int offset, double step, bool? roundUp)
    {
        // floor counts whole steps from the offset. mink is that grid value rounded to an integer
        // by adding 0.5 and taking the floor, so a non-integer step is rounded: value 6, offset 0
        // and step 2.5 give mink 5.
        double xOffset = offset;
        double floor = System.Math.Floor((value - xOffset) / step);
        double mink = System.Math.Floor(0.5 + floor * step + xOffset);

        // A value already on the grid within EPS comes back unchanged, whatever the rounding
        // direction.
        if (isEqual(value, mink))
        {
            return mink;
        }
        else if (!roundUp.HasValue)
        { // round in general.
            // Value 17, offset 0 and step 10 give mink 10. Since 7 is not below 5, the result is
            // 20. With roundUp false the result would be 10, and with true it would be 20.
            return System.Math.Abs(value - mink) < 0.5 * step ? mink : mink + step;
        }
        else if (!gqw7.Vqwk((System.IConvertible)roundUp))
        {
            return mink;
        }
        else
        {
            return mink + step;
        }
    }

    /// <summary>
    /// Snaps the given value to the grid given by offset and step and shifts it by one step
    /// towards the bounds if it lies outside. Returns NaN if the result is below the lower bound.
    /// </summary>
    internal static double SnapWithin(double value, int offset, double step, double lower, double upper)
    {
        // Starts from the nearest grid value and shifts it by at most one step in each direction.
        // For lower 12, upper 18 and step 10, the value 11 snaps to 10, moves up to 20, moves back
        // down to 10, and then returns NaN.
        double current = Snap(value, offset, step);
        if (current < lower)
        {
            current += step;
        }
        if (current > upper)
        {
            current -= step;
        }
        if (current < lower)
        {
            return System.Double.NaN;
        }
        return current;
    }

    // utility methods

    internal static double GetCoordinate(fl0g p, bool horizontal)
    {
        // Returns X when horizontal is set and Y otherwise. The fhpl overload below follows the
        // same rule.
        return (horizontal) ? p.X : p.Y;
    }

    internal static double GetCoordinate(fhpl p, bool horizontal)
    {
        return (horizontal) ? p.X : p.Y;
    }

    internal static double[] ToDoubleArray(ICollection<object> cs)
    {
        // The array is sized from cs.Count. Each element is cast to double?, so an element that is
        // not a boxed double throws InvalidCastException.
        double[] result = new double[cs.Count];
        int i = 0;
        IIterator it = mqf8.c<object>(cs);
        while (it.HasNext())
        {
            result[i] = gqw7.f((System.IConvertible)(double?)it.Next());
            i++;
        }
        return result;
    }

    /// <summary>
    /// Normalizes each path in place, so the caller's arrays change, and merges the paths in a
    /// SegmentGraph. It returns two lists of merged chains, each enlarged by inflate: index 0 holds
    /// the horizontal chains and index 1 the vertical ones.
    /// </summary>
    public static IList<object>[] a(IList<object> paths, double inflate)
    {
        SegmentGraph mg = new SegmentGraph();
        IIterator pathIt = mqf8.c<object>(paths);
        while (pathIt.HasNext())
        {
            fhpl[] points = (fhpl[])pathIt.Next();
            // AddPath throws InvalidOperationException when any segment is neither horizontal nor
            // vertical within EPS.
            mg.AddPath(Normalize(points));
        }
        mg.Build();
        bool[] dimensions = new bool[] { true, false };
        IList<object>[] result = new IList<object>[dimensions.Length];
        for (int dim = 0; dim < dimensions.Length; dim++)
        {
            IList<object> chains = mg.GetChains(dimensions[dim]);
            result[dim] = new Lqf3(chains.Count);
            IIterator chainIt = mqf8.c<object>(chains);
            while (chainIt.HasNext())
            {
                Chain chain = (Chain)chainIt.Next();
                // Each chain becomes one segment from its first node's position to its last node's
                // position, so the inner nodes of the chain are dropped.
                fhpl p1 = mg.GetGraph().JjK9(chain.GetFirst());
                fhpl p2 = mg.GetGraph().JjK9(chain.GetLast());
                result[dim].Add(Enlarge(p1, p2, inflate));
            }
        }
        return result;
    }

    internal static fhpl[] Order(fhpl p1, fhpl p2, bool horizontal)
    {
        double c1 = GetCoordinate(p1, horizontal);
        double c2 = GetCoordinate(p2, horizontal);
        // Orders the two points by the chosen coordinate. On a tie, p2 comes first.
        return (c1 < c2) ? new fhpl[] { p1, p2 } : new fhpl[] { p2, p1 };
    }

    /// <summary>
    /// The DataProvider key for debugging information.
    /// </summary>
    internal static readonly OqWP<object> DebugInfoDpKey = new OqWP<object>(typeof(BusRouterSupport), "BusRouterSupport", "DebugInfoDpKey");

    /// <summary>
    /// Tolerance value used for double comparison.
    /// </summary>
    internal static readonly double EPS = System.Math.Pow(0.1, 4);

    /// <summary>
    /// Utility class encapsulating a node and data structures we want to store during
    /// the sweep process.
    /// </summary>
    internal class SweepNode
    {
        /// <summary>
        /// node and id together identify the sweep node, and BusStructure keeps one per node and id
        /// pair.
        /// </summary>
        private readonly rAp6 node;
        private readonly object id;
        /// <summary>
        /// addedEdges keeps every edge added. activeEdges starts with the same edges but loses
        /// cells through RemoveActiveEdge.
        /// </summary>
        private readonly Phhn addedEdges;
        private readonly Phhn activeEdges;
        internal readonly Phhn edges;
        /// <summary>
        /// ways stays null until BusStructure finds a non-empty ways collection for an edge end.
        /// projection stays null until a flagged edge sets it or SetProjection changes it.
        /// </summary>
        internal ICollection<object> ways;
        internal fhpl projection;

        internal SweepNode(rAp6 node, object id)
        {
            this.node = node;
            this.id = id;
            edges = new Phhn();
            ways = null;
            projection = null;
            addedEdges = new Phhn();
            activeEdges = new Phhn();
        }

        internal virtual object GetId()
        {
            return id;
        }

        internal virtual rAp6 GetNode()
        {
            return node;
        }

        internal virtual Phhn GetEdges()
        {
            return edges;
        }

        internal virtual ICollection<object> GetWays()
        {
            return ways;
        }

        internal virtual fhpl GetProjection()
        {
            return projection;
        }

        internal virtual void SetProjection(fhpl projection)
        {
            this.projection = projection;
        }

        internal virtual fqJR GetAddedEdges()
        {
            return addedEdges.thhs();
        }

        internal virtual fqJR GetActiveEdges()
        {
            return activeEdges.thhs();
        }

        internal virtual Phhn GetActiveEdgeList()
        {
            return activeEdges;
        }

        internal virtual Edge GetFirstActiveEdge()
        {
            return activeEdges.Vhha();
        }

        /// <summary>
        /// Sorts the edges of this node with the given comparator.
        /// </summary>
        internal virtual void Sort(IComparer<object> comparator)
        {
            // Both lists are sorted with the same comparator, so their orders agree after the
            // call.
            addedEdges.iqOg(comparator);
            activeEdges.iqOg(comparator);
        }

        internal virtual HhGx AddEdge(Edge edge)
        {
            addedEdges.Add(edge);
            // The returned cell is the handle that RemoveActiveEdge takes later. Adding the edge
            // to addedEdges is not undone by that removal.
            return activeEdges.XqOG(edge);
        }

        internal virtual void RemoveActiveEdge(HhGx cell)
        {
            activeEdges.WqOM(cell);
        }

        /// <summary>
        /// Checks whether all added edges share the same normalized point.
        /// </summary>
        internal virtual bool HaveCommonPoint()
        {
            // Compares each added edge's normalized wjaN point with the first one's, using exact
            // Equals. The method assumes node.Graph is an LqyC.
            LqyC graph = (LqyC)node.Graph;
            fhpl p = BusRouterSupport.Normalize(graph.wjaN(addedEdges.Vhha()));
            fqJR it = addedEdges.thhs();
            while (it.vj5N())
            {
                fhpl pp = BusRouterSupport.Normalize(graph.wjaN(it.SjnK));
                if (!p.Equals(pp))
                {
                    return false;
                }
                it.fj57();
            }
            return true;
        }

        public override string ToString()
        {
            return "[node=" + node + " id=" + id + "]";
        }
    }

    internal class BusStructure : System.IComparable
    {
        private readonly LqyC graph;
        private readonly object id;
        /// <summary>
        /// length adds up gqw7.c of each node centre's X and Y once per node, and CompareTo uses it
        /// to break ties.
        /// </summary>
        private long length;
        internal readonly Phhn edges;
        internal readonly Phhn flaggedEdges;
        internal readonly Phhn unflaggedEdges;
        /// <summary>
        /// nodes holds each bus node once. AddNode returns early for nodes it already knows.
        /// </summary>
        internal readonly Cqsf nodes;
        private readonly NqCc sweepNodesByNode;
        private readonly NqCc nodeInfos;
        /// <summary>
        /// sourceSweepNodes and targetSweepNodes map each edge to the sweep node at its source or
        /// target end. Contains relies on the source map.
        /// </summary>
        private readonly XqXT sourceSweepNodes;
        private readonly XqXT targetSweepNodes;
        private readonly qqOh sweepNodes;
        /// <summary>
        /// projectionQueue holds the sweep nodes that still need a projection. Flagged edge ends
        /// take their sweep node out of it.
        /// </summary>
        private readonly ProjectionQueue projectionQueue;

        internal BusStructure(LqyC graph, object id)
        {
            this.graph = graph;
            this.id = id;
            length = 0;

            edges = new Phhn();
            flaggedEdges = new Phhn();
            unflaggedEdges = new Phhn();
            nodes = new Cqsf();

            // sweepNodesByNode maps each node to a Bqwq dictionary from node id to SweepNode, and
            // AddNode creates that dictionary.
            sweepNodesByNode = uhOT.chOk();
            nodeInfos = uhOT.chOk();

            sourceSweepNodes = uhOT.ahOd();
            targetSweepNodes = uhOT.ahOd();

            projectionQueue = new ProjectionQueue();
            sweepNodes = new qqOh();
        }

        internal virtual void AddEdge(Edge edge, PlTG desc)
        {
            // Adding the same edge twice throws ArgumentException. An edge counts as present once
            // its source end has been registered.
            if (Contains(edge))
            {
                throw new ArgumentException("Edge is already part of this bus: " + edge);
            }
            edges.Add(edge);
            // The XjIk flag decides whether the edge goes to flaggedEdges or to unflaggedEdges.
            if (desc.XjIk)
            {
                flaggedEdges.Add(edge);
            }
            else
            {
                unflaggedEdges.Add(edge);
            }
            AddEdgeEnd(edge, desc, true);
            AddEdgeEnd(edge, desc, false);
        }

        private void AddEdgeEnd(Edge edge, PlTG desc, bool atSource)
        {
            // The source end uses the descriptor's QjzK as node id and the target end uses vjzt,
            // so the two ends can join different sweep nodes.
            rAp6 node = atSource ? edge.Source : edge.Target;
            object nodeId = atSource ? desc.QjzK : desc.vjzt;

            // AddNode must run first so that sweepNodesByNode holds a dictionary for the node
            // before GetSweepNode indexes into it.
            AddNode(node);

            // get sweep node of node ( or create it if not existing )
            SweepNode sweepNode = GetSweepNode(node, nodeId);

            if (sweepNode == null)
            {
                // A new sweep node is registered in three places: the per-node dictionary, the
                // sweepNodes list and the projection queue.
                sweepNode = new SweepNode(node, nodeId);
                ((IDictionary<object, object>)sweepNodesByNode.Get(node))[nodeId] = sweepNode;
                sweepNodes.Add(sweepNode);
                projectionQueue.Add(sweepNode);
            }

            // A flagged edge fixes this end's projection to the normalized ajbS point at the
            // source or the wjaN point at the target, and takes the sweep node out of the queue. A
            // later unflagged edge on the same sweep node does not put it back.
            if (desc.XjIk)
            {
                projectionQueue.Remove(sweepNode);
                sweepNode.projection = atSource
                    ? BusRouterSupport.Normalize(graph.ajbS(edge))
                    : BusRouterSupport.Normalize(graph.wjaN(edge));
            }

            XqXT map = atSource ? sourceSweepNodes : targetSweepNodes;
            map.Set(edge, sweepNode);
            sweepNode.edges.Add(edge);

            // ways is recomputed through both oAxz.a overloads. It is stored only when non-null
            // and mqf8.b reports false, and a later edge with usable ways replaces the stored
            // value.
            ICollection<object> ways = oAxz.a((zaldaNia.Algorithms.Graph)graph, edge, atSource);
            ways = oAxz.a(graph, edge, ways, atSource);
            if (ways != null && !mqf8.b<object>(ways))
            {
                sweepNode.ways = ways;
            }
        }

        internal virtual void AddNode(rAp6 node)
        {
            // Throws ArgumentException for a node that is not in the graph. A known node is
            // ignored, so length grows only once per node.
            if (!graph.SjbO(node))
            {
                throw new ArgumentException("This graph does not contain the node " + node);
            }
            if (ContainsNode(node))
            {
                return;
            }
            nodes.Add(node);
            sweepNodesByNode.Set(node, new Bqwq());
            fhpl center = ((LqyC)node.Graph).Oja1(node);
            length += gqw7.c(center.X) + gqw7.c(center.Y);
        }

        internal virtual void Reset()
        {
            // Hands flaggedEdges to unflaggedEdges through WqOY and then empties flaggedEdges.
            unflaggedEdges.WqOY(flaggedEdges);
            flaggedEdges.Clear();
            // Every sweep node loses its projection and is queued again. ProjectionQueue.Add
            // ignores items it already maps.
            WVYw cursor = sweepNodes.Cursor();
            while (cursor.vj5N())
            {
                SweepNode sweepNode = (SweepNode)cursor.sj55;
                sweepNode.SetProjection(null);
                projectionQueue.Add(sweepNode);
                cursor.fj57();
            }
        }

        internal virtual void SetNodeInfo(rAp6 node, eqUe info)
        {
            nodeInfos.Set(node, info);
        }

        internal virtual NqCc GetNodeInfos()
        {
            return nodeInfos;
        }

        internal virtual bool Contains(Edge edge)
        {
            return sourceSweepNodes.Get(edge) != null;
        }

        internal virtual bool ContainsNode(rAp6 node)
        {
            // A node counts as contained once AddNode has created its dictionary, even if no sweep
            // node has been added yet.
            return sweepNodesByNode.Get(node) != null;
        }

        internal virtual ICollection<object> GetSweepNodes(rAp6 node)
        {
            // For a node that was never added, Get returns null and reading Values throws
            // NullReferenceException. GetSweepNode below behaves the same way.
            return ((IDictionary<object, object>)sweepNodesByNode.Get(node)).Values;
        }

        internal virtual SweepNode GetSweepNode(rAp6 node, object nodeId)
        {
            return (SweepNode)((IDictionary<object, object>)sweepNodesByNode.Get(node))[nodeId];
        }

        internal virtual SweepNode GetSourceSweepNode(Edge edge)
        {
            return (SweepNode)sourceSweepNodes.Get(edge);
        }

        internal virtual SweepNode GetTargetSweepNode(Edge edge)
        {
            return (SweepNode)targetSweepNodes.Get(edge);
        }

        internal virtual object GetId()
        {
            return id;
        }

        /// <summary>
        /// Returns the graph containing all bus nodes.
        /// </summary>
        internal virtual LqyC GetGraph()
        {
            return graph;
        }

        /// <summary>
        /// Returns all bus edges.
        /// </summary>
        internal virtual fqJR GetEdges()
        {
            return edges.thhs();
        }

        internal virtual fqJR GetFlaggedEdges()
        {
            return flaggedEdges.thhs();
        }

        internal virtual fqJR GetUnflaggedEdges()
        {
            return unflaggedEdges.thhs();
        }

        internal virtual gqJh GetNodes()
        {
            return nodes.iqsw();
        }

        internal virtual ICollection<object> GetAllSweepNodes()
        {
            return Eqfc.a((ICollection<object>)sweepNodes);
        }

        internal virtual ICollection<object> GetQueuedSweepNodes()
        {
            return Eqfc.a((ICollection<object>)projectionQueue.Queue);
        }

        public virtual int CompareTo(object obj)
        {
            BusStructure other = (BusStructure)obj;
            // Compares node counts first, with the arguments passed as other then this, which is
            // the reverse of the length tie-break below. Equal counts fall back to length, where
            // the smaller length orders first.
            int order = aA0I.a(other.nodes.Count, nodes.Count);
            if (order == 0)
            {
                if (length > other.length)
                    return 1;
                else if (length < other.length)
                    return -1;
                else
                    return 0;
            }
            return order;
        }

        public override string ToString()
        {
            // The movable count is the projection queue's Count.
            return "[n=" + nodes.Count + " e=" + edges.Count + " movable=" + projectionQueue.Count() + "]";
        }
    }

    /// <summary>
    /// Queue keeps the order in which items were first added. Map links each item to its cell, so
    /// an item is added once and can be unlinked without searching the queue.
    /// </summary>
    private class ProjectionQueue
    {
        /// <summary>
        /// Maps items to queue cells.</summary>
        internal readonly IDictionary<object, object> Map;

        /// <summary>
        /// The ordered queue.</summary>
        internal readonly qqOh Queue;

        internal ProjectionQueue()
        {
            Map = new Bqwq();
            Queue = new qqOh();
        }

        internal virtual void Clear()
        {
            Map.Clear();
            Queue.Clear();
        }

        internal virtual void Add(object item)
        {
            // An item already present in Map is ignored, so adding it again neither duplicates it
            // nor moves it.
            if (!Map.ContainsKey(item))
            {
                HhGx cell = Queue.bqOR(item);
                Map[item] = cell;
            }
        }

        internal virtual void Remove(object item)
        {
            if (Map.ContainsKey(item))
            {
                HhGx cell = (HhGx)mqf8.a<object, object>(Map, item);
                Queue.WqOM(cell);
            }
        }

        internal virtual IIterator Cursor()
        {
            return Queue.b();
        }

        internal virtual int Count()
        {
            return Map.Count;
        }
    }

    /// <summary>
    /// A maximal chain of collinear edges.
    /// </summary>
    internal class Chain
    {
        private readonly rAp6 first;
        private readonly rAp6 last;
        private readonly double length;
        private readonly Phhn edges;

        /// <summary>
        /// Starts at start and keeps following NextEdge in the chosen direction. Each step strictly
        /// increases the X or Y coordinate, so the walk ends on a finite graph.
        /// </summary>
        internal static Chain Create(LqyC graph, rAp6 start, bool horizontal)
        {
            Phhn edges = new Phhn();
            rAp6 node = start;
            Edge edge = NextEdge(graph, node, horizontal);
            while (edge != null)
            {
                node = edge.jAye(node);
                edges.Add(edge);
                edge = NextEdge(graph, node, horizontal);
            }
            // A node with no edge in that direction yields an empty chain with null ends and
            // negative infinite length, and GetChains skips such chains.
            if (edges.kqOp())
            {
                return new Chain();
            }
            // The length comes from XhpR between the start and end positions, and CreateWeights
            // uses it for every edge of the chain.
            return new Chain(edges, start, node, graph.JjK9(start).XhpR(graph.JjK9(node)));
        }

        private static Edge NextEdge(LqyC graph, rAp6 node, bool horizontal)
        {
            fhpl p = graph.JjK9(node);
            // Returns the first incident edge in QApv order whose other end matches the node's Y
            // within EPS and lies at a larger X (horizontal case), or matches X and lies at a
            // larger Y (vertical case).
            for (fqJR it = node.QApv(); it.vj5N(); it.fj57())
            {
                fhpl other = graph.JjK9(it.SjnK.jAye(node));
                if (horizontal)
                {
                    if (BusRouterSupport.isEqual(p.Y, other.Y) && p.X < other.X)
                    {
                        return it.SjnK;
                    }
                }
                else if (BusRouterSupport.isEqual(p.X, other.X) && p.Y < other.Y)
                {
                    return it.SjnK;
                }
            }
            return null;
        }

        private Chain()
        {
            edges = new Phhn();
            first = null;
            last = null;
            length = double.NegativeInfinity;
        }

        private Chain(Phhn edges, rAp6 first, rAp6 last, double length)
        {
            this.edges = edges;
            this.first = first;
            this.last = last;
            this.length = length;
        }

        internal virtual Phhn GetEdges()
        {
            return edges;
        }

        internal virtual rAp6 GetFirst()
        {
            return first;
        }

        internal virtual rAp6 GetLast()
        {
            return last;
        }

        internal virtual double GetLength()
        {
            return length;
        }

        public override string ToString()
        {
            return "[first=" + first + " last=" + last + " length=" + length + "]";
        }
    }

    /// <summary>
    /// Graph of merged orthogonal segments.
    /// </summary>
    internal class SegmentGraph
    {
        internal readonly LqyC graph;
        /// <summary>
        /// nodesByPoint maps exact point values to nodes. Paths are normalized before they are
        /// added, so equal positions meet as equal keys.
        /// </summary>
        internal readonly IDictionary<object, object> nodesByPoint;
        /// <summary>
        /// The event maps are keyed by a boxed double: the Y of horizontal events or the X of
        /// vertical ones. Each entry holds all events on one line.
        /// </summary>
        internal readonly IDictionary<object, object> horizontalEvents;
        internal readonly IDictionary<object, object> verticalEvents;
        /// <summary>
        /// fixedEdges marks edges built from fixed segments. fixedPoints holds positions that tree
        /// reduction, pruning and bend removal must keep.
        /// </summary>
        internal readonly XqXT fixedEdges;
        internal readonly ISet<object> fixedPoints;

        internal SegmentGraph()
        {
            graph = new vqgT();
            horizontalEvents = new Bqwq();
            verticalEvents = new Bqwq();
            nodesByPoint = new Bqwq();
            fixedEdges = uhOT.ahOd();
            fixedPoints = new oqwb();
        }

        /// <summary>
        /// Builds edges from the horizontal event lists and then the vertical ones, then splits
        /// crossing edges, then merges straight bends. Bend removal runs last so that it sees the
        /// nodes the splitting step created.
        /// </summary>
        internal virtual void Build()
        {
            IIterator horizontalLists = mqf8.c<object>(horizontalEvents.Values);
            while (horizontalLists.HasNext())
            {
                ProcessEvents((IList<object>)horizontalLists.Next());
            }
            IIterator verticalLists = mqf8.c<object>(verticalEvents.Values);
            while (verticalLists.HasNext())
            {
                ProcessEvents((IList<object>)verticalLists.Next());
            }
            SplitAtIntersections();
            RemoveStraightBends();
        }

        /// <summary>
        /// Runs the full pipeline in order. Tree reduction needs the built graph. Isolated nodes
        /// are removed after edges are cut. A lone edge gets a middle node so that a root with
        /// degree above 1 exists, unfixed leaves are pruned, and the edges are then oriented away
        /// from that root.
        /// </summary>
        internal virtual void Run()
        {
            Build();
            ReduceToTree();
            RemoveIsolatedNodes();
            SplitSingleEdge();
            PruneUnfixedLeaves();
            OrientEdges(1, null);
        }

        internal virtual LqyC GetGraph()
        {
            return graph;
        }

        internal virtual void AddFixedPoint(fhpl point)
        {
            fixedPoints.Add(point);
        }

        internal virtual void AddPath(fhpl[] points)
        {
            // An empty array returns at once, and a single point adds no segment.
            if (points.Length < 1)
            {
                return;
            }
            fhpl previous = points[0];
            for (int i = 1; i < points.Length; i++)
            {
                AddSegment(previous, points[i]);
                previous = points[i];
            }
        }

        internal virtual void AddSegment(fhpl p1, fhpl p2)
        {
            AddSegment(p1, p2, false);
        }

        internal virtual void AddSegment(fhpl p1, fhpl p2, bool isFixed)
        {
            bool horizontal = BusRouterSupport.isEqual(p1.Y, p2.Y);
            bool vertical = BusRouterSupport.isEqual(p1.X, p2.X);
            // A segment equal within EPS on both axes is ignored. One that differs on both axes
            // throws InvalidOperationException.
            if (horizontal && vertical)
            {
                return;
            }
            if (!horizontal && !vertical)
            {
                throw new InvalidOperationException("Segment is not orthogonal: " + p1 + " " + p2);
            }
            fhpl[] ordered = BusRouterSupport.Order(p1, p2, horizontal);
            // Point events are filed with the opposite orientation, so they land in the
            // perpendicular line's list. For (5,2)–(1,2), point events go to the vertical lists at
            // X 1 and X 5, and Start (1,2) and End (5,2) go to the horizontal list at Y 2.
            AddEvent(new SweepEvent(ordered[0], !horizontal));
            AddEvent(new SweepEvent(ordered[1], !horizontal));
            AddEvent(new SweepEvent(ordered[0], ordered[1], SweepEvent.Start, horizontal, isFixed));
            AddEvent(new SweepEvent(ordered[1], ordered[0], SweepEvent.End, horizontal, isFixed));
        }

        private void AddEvent(SweepEvent ev)
        {
            // Horizontal events are keyed by Y and vertical events by X, so each list holds events
            // on one line only.
            double coordinate = ev.IsHorizontal() ? ev.GetPoint().Y : ev.GetPoint().X;
            object key = coordinate;
            IDictionary<object, object> events = ev.IsHorizontal() ? horizontalEvents : verticalEvents;
            IList<object> list;
            if (events.ContainsKey(key))
            {
                list = (IList<object>)events[key];
            }
            else
            {
                list = new qqOh();
                events[key] = list;
            }
            list.Add(ev);
        }

        private IList<object> GetAllChains()
        {
            qqOh result = new qqOh();
            mqf8.b<object>((ICollection<object>)result, (IEnumerable<object>)GetChains(true));
            mqf8.b<object>((ICollection<object>)result, (IEnumerable<object>)GetChains(false));
            return result;
        }

        internal virtual IList<object> GetChains(bool horizontal)
        {
            IList<object> points = new qqOh();
            gqJh nodeIt = graph.Vjbm();
            while (nodeIt.vj5N())
            {
                points.Add(graph.JjK9(nodeIt.qjnJ));
                nodeIt.fj57();
            }
            // Nodes are visited in the order Eqfc.c leaves the point list in.
            Eqfc.c(points);

            IList<object> chains = new qqOh();
            NqCc visited = graph.IjbT();
            IIterator pointIt = mqf8.c<object>(points);
            while (pointIt.HasNext())
            {
                rAp6 node = GetNode((fhpl)pointIt.Next());
                // Both ends of every chain edge are marked visited, so a node already covered by a
                // chain does not start another chain.
                if (visited.GetBool(node))
                {
                    continue;
                }
                Chain chain = Chain.Create(graph, node, horizontal);
                if (chain.GetEdges().kqOp())
                {
                    continue;
                }
                chains.Add(chain);
                for (fqJR edgeIt = chain.GetEdges().thhs(); edgeIt.vj5N(); edgeIt.fj57())
                {
                    visited.SetBool(edgeIt.SjnK.Source, true);
                    visited.SetBool(edgeIt.SjnK.Target, true);
                }
            }
            // The visited map obtained from IjbT is handed back through Djb6 before the method
            // returns.
            graph.Djb6(visited);
            return chains;
        }

        private Edge[] CreateEdges(IList<object> points)
        {
            // Fewer than two points give no edge.
            if (points.Count < 2)
            {
                return new Edge[0];
            }
            rAp6 previous = null;
            IList<object> edges = new qqOh();
            IIterator it = mqf8.c<object>(points);
            while (it.HasNext())
            {
                rAp6 node = GetNode((fhpl)it.Next());
                if (previous == null)
                {
                    previous = node;
                }
                else if (!node.Equals(previous))
                {
                    edges.Add(graph.fjbV(previous, node));
                    previous = node;
                }
            }
            return (Edge[])mqf8.a<object>((ICollection<object>)edges, (Array)new Edge[edges.Count]);
        }

        private rAp6 GetNode(fhpl point)
        {
            if (nodesByPoint.ContainsKey(point))
            {
                return (rAp6)nodesByPoint[point];
            }
            rAp6 node = graph.tjbA();
            // Each new node gets 10, 10 through Mjem and is placed at the point's coordinates, and
            // it is then cached under that exact point.
            graph.Mjem(node, 10, 10);
            graph.djKu(node, point.X, point.Y);
            nodesByPoint[point] = node;
            return node;
        }

        /// <summary>
        /// Sweeps one line's events in order. openSegments counts overlapping segments, and while
        /// it stays positive the points gather into one run. When it drops to zero, the run becomes
        /// a chain of edges. For example, segments 0–4 and 2–6 give Start 0, Start 2, End 4 and End
        /// 6, which produce the edges 0–2, 2–4 and 4–6.
        /// </summary>
        private void ProcessEvents(IList<object> events)
        {
            Eqfc.c(events);
            int openSegments = 0;
            int openFixedSegments = 0;
            qqOh points = new qqOh();
            qqOh fixedFlags = new qqOh();
            IIterator it = mqf8.c<object>(events);
            while (it.HasNext())
            {
                SweepEvent ev = (SweepEvent)it.Next();
                switch (ev.GetEventType())
                {
                    case SweepEvent.Start:
                        if (ev.e())
                        {
                            openFixedSegments++;
                        }
                        // A start at the point already recorded adds no new point. Instead, the
                        // last flag is set to true if any fixed segment is open.
                        if (points.kqOp() || !ev.GetPoint().Equals(points.AqOs))
                        {
                            points.Add(ev.GetPoint());
                            // Each point's flag records whether a fixed segment was open when the
                            // point was recorded.
                            fixedFlags.Add(openFixedSegments > 0);
                        }
                        else
                        {
                            bool? lastFlag = (bool?)fixedFlags.AqOs;
                            HhGx lastCell = fixedFlags.TqOI;
                            lastCell.AhGX = gqw7.Vqwk((System.IConvertible)lastFlag) || openFixedSegments > 0;
                        }
                        openSegments++;
                        break;
                    case SweepEvent.End:
                        if (points.kqOp() || !ev.GetPoint().Equals(points.AqOs))
                        {
                            points.Add(ev.GetPoint());
                            fixedFlags.Add(openFixedSegments > 0);
                        }
                        openSegments--;
                        if (openSegments == 0)
                        {
                            Edge[] edges = CreateEdges(points);
                            // Each recorded point must produce one edge boundary. Equal points
                            // that CreateEdges collapsed make the sizes disagree, and the method
                            // then throws.
                            if (fixedFlags.Count != edges.Length + 1)
                            {
                                throw new InvalidOperationException("Path list and way edge array size inconsistent.");
                            }
                            // After WqO9, the remaining flags are assigned to the edges in order.
                            fixedFlags.WqO9();
                            int index = 0;
                            for (WVYw flagIt = fixedFlags.Cursor(); flagIt.vj5N(); flagIt.fj57())
                            {
                                bool? flag = (bool?)flagIt.sj55;
                                fixedEdges.SetBool(edges[index++], gqw7.Vqwk((System.IConvertible)flag));
                            }
                            points.Clear();
                            fixedFlags.Clear();
                        }
                        else if (openSegments < 0)
                        {
                            throw new InvalidOperationException("Event list contains too many end events.");
                        }
                        // The fixed counter is decremented only after the edges are built, so the
                        // point where a fixed segment ends is still marked as fixed.
                        if (ev.e())
                        {
                            openFixedSegments--;
                        }
                        break;
                    case SweepEvent.Point:
                    default:
                        // Point events are recorded only while a run is open, that is, while
                        // points is non-empty. Point events outside every segment are ignored.
                        if (!points.kqOp() && !ev.GetPoint().Equals(points.AqOs))
                        {
                            points.Add(ev.GetPoint());
                            fixedFlags.Add(openFixedSegments > 0);
                        }
                        break;
                }
            }
            if (openSegments > 0)
            {
                throw new InvalidOperationException("Event list contains too many start events.");
            }
        }

        private void SplitAtIntersections()
        {
            qqOh segments = new qqOh();
            for (fqJR edgeIt = graph.Cjbp(); edgeIt.vj5N(); edgeIt.fj57())
            {
                // Each SegmentNode requires a two-point edge path and throws ArgumentException
                // otherwise.
                segments.Add(new SegmentNode(edgeIt.SjnK));
            }
            lAu0.MAu6(segments, new IntersectionHandler());
            for (WVYw cursor = segments.Cursor(); cursor.vj5N(); cursor.fj57())
            {
                SegmentNode segment = (SegmentNode)cursor.sj55;
                qqOh points = segment.GetPoints();
                // A segment with no interior crossing has at most its two end points and stays as
                // it is.
                if (points.Count <= 2)
                {
                    continue;
                }
                Edge[] edges = CreateEdges(points);
                if (fixedEdges.GetBool(segment.GetEdge()))
                {
                    for (int i = 0; i < edges.Length; i++)
                    {
                        fixedEdges.SetBool(edges[i], true);
                    }
                }
                // The original edge is moved onto the first new piece's ends, and that duplicate
                // piece is removed, so the original edge object survives as the first part. For
                // example, a segment 0–6 crossed at 3 becomes 0–3, with a new edge for 3–6.
                graph.xjbG(segment.GetEdge(), edges[0].Source, edges[0].Target);
                graph.kjbl(edges[0]);
            }
        }

        private void RemoveStraightBends()
        {
            // Loops over a copy of the node set, because nodes are deleted during the loop.
            for (gqJh it = new Cqsf(graph.Vjbm()).iqsw(); it.vj5N(); it.fj57())
            {
                rAp6 node = it.qjnJ;
                // Only unfixed nodes with exactly two edges qualify, and only when ih1s.sh18
                // accepts the two neighbours and the node.
                if (node.EApx() != 2 || fixedPoints.Contains(graph.JjK9(node)))
                {
                    continue;
                }
                Phhn edges = new Phhn(node.QApv());
                Edge first = edges.Vhha();
                Edge second = edges.RhhD();
                if (!ih1s.sh18(graph.JjK9(first.jAye(node)), graph.JjK9(second.jAye(node)), graph.JjK9(node)))
                {
                    continue;
                }
                // The first edge is redirected so that it joins the two neighbours directly. Then
                // the second edge and the node are deleted.
                if (first.Source.Equals(node))
                {
                    graph.xjbG(first, edges.RhhD().jAye(node), first.Target);
                }
                else
                {
                    graph.xjbG(first, first.Source, edges.RhhD().jAye(node));
                }
                graph.kjbl(second);
                graph.ejbq(node);
                // The cache entry is removed under the normalized position of the node.
                nodesByPoint.Remove(BusRouterSupport.Normalize(graph.JjK9(node)));
            }
        }

        private void RemoveIsolatedNodes()
        {
            Cqsf isolated = new Cqsf();
            // Collects the isolated nodes first and deletes them afterwards, so the node iteration
            // is not changed while it runs.
            for (gqJh it = new Cqsf(graph.Vjbm()).iqsw(); it.vj5N(); it.fj57())
            {
                if (it.qjnJ.EApx() == 0)
                {
                    isolated.Add(it.qjnJ);
                }
            }
            for (gqJh it = isolated.iqsw(); it.vj5N(); it.fj57())
            {
                graph.ejbq(it.qjnJ);
            }
        }

        private void SplitSingleEdge()
        {
            // Runs only when the graph has exactly one edge. That edge is replaced by two edges
            // from a new node at WhpP of its ends, which gives FindRoot a node with degree 2.
            if (graph.E != 1)
            {
                return;
            }
            Edge edge = graph.uApV;
            graph.kjbl(edge);
            rAp6 center = graph.tjbA();
            graph.djKu(center, fhpl.WhpP(graph.JjK9(edge.Source), graph.JjK9(edge.Target)));
            graph.fjbV(center, edge.Source);
            graph.fjbV(center, edge.Target);
        }

        private void PruneUnfixedLeaves()
        {
            // Unfixed nodes enter the queue with their degree as value. Fixed nodes never enter
            // it, so they are never removed and their values are never lowered.
            WqaV queue = new WqaV(graph);
            for (gqJh it = graph.Vjbm(); it.vj5N(); it.fj57())
            {
                rAp6 node = it.qjnJ;
                if (!fixedPoints.Contains(BusRouterSupport.Normalize(graph.JjK9(node))))
                {
                    queue.BjnI(node, node.EApx());
                }
            }
            Cqsf removed = new Cqsf();
            // While dr() and a() allow, the node is taken out and counted as removed. Every
            // neighbour still queued has its value lowered by one, so a dangling chain of unfixed
            // nodes is removed step by step until a branching or fixed node is reached.
            while (!queue.dr() && queue.a() <= 1)
            {
                rAp6 leaf = queue.ojnw();
                for (gqJh neighbors = leaf.HApe(); neighbors.vj5N(); neighbors.fj57())
                {
                    rAp6 neighbor = neighbors.qjnJ;
                    if (queue.vjn8(neighbor))
                    {
                        queue.Yjnf(neighbor, queue.BjnZ(neighbor) - 1);
                    }
                }
                removed.Add(leaf);
            }
            // Nodes are deleted only after the loop, so EApx values stay stable while the loop
            // runs.
            for (gqJh it = removed.iqsw(); it.vj5N(); it.fj57())
            {
                graph.ejbq(it.qjnJ);
            }
        }

        private InvertedWeightMap CreateWeights(bool respectFixed)
        {
            // Starts from a new edge map from Cjb0 with offset 1. Every chain edge then gets its
            // chain's length, or NaN when it is fixed and respectFixed is set.
            InvertedWeightMap weights = new InvertedWeightMap(graph.Cjb0(), 1);
            IIterator chains = mqf8.c<object>(GetAllChains());
            while (chains.HasNext())
            {
                Chain chain = (Chain)chains.Next();
                for (fqJR it = chain.GetEdges().thhs(); it.vj5N(); it.fj57())
                {
                    if (respectFixed && fixedEdges.GetBool(it.SjnK))
                    {
                        // NaN reads back as weight 0, which makes fixed edges the cheapest.
                        weights.SetDouble(it.SjnK, double.NaN);
                    }
                    else
                    {
                        // Longer chains get smaller weights. For lengths 10 and 4 the maximum is
                        // 10, so their edges weigh 1 and 7.
                        weights.SetDouble(it.SjnK, chain.GetLength());
                    }
                }
            }
            return weights;
        }

        private void ReduceToTree()
        {
            InvertedWeightMap weights = CreateWeights(true);
            // ohYo.Minimum picks the tree edges using the inverted weights. Every edge outside
            // that set becomes removable.
            Phhn treeEdges = ohYo.Minimum(graph, weights);
            XqXT inTree = graph.Cjb0();
            BusRouterSupport.MarkAll((CAMh)inTree, (qqOh)treeEdges);
            Phhn removable = new Phhn();
            fqJR edgeIt = graph.Cjbp();
            while (edgeIt.vj5N())
            {
                if (!inTree.GetBool(edgeIt.SjnK))
                {
                    removable.Add(edgeIt.SjnK);
                }
                edgeIt.fj57();
            }
            // After each removal, an unfixed end left with exactly one edge puts that edge on the
            // removable list as well, so dangling branches are removed in a cascade.
            while (!removable.kqOp())
            {
                Edge edge = removable.Ohh8();
                graph.kjbl(edge);
                foreach (rAp6 node in new rAp6[] { edge.Source, edge.Target })
                {
                    if (node.EApx() == 1 && !fixedPoints.Contains(graph.JjK9(node)))
                    {
                        removable.XqOG(node.CApn != null ? node.CApn : node.GApt);
                    }
                }
            }
            // The inner map of raw values is handed back through Fjbv once the weights are no
            // longer needed.
            graph.Fjbv((XqXT)weights.a());
        }

        /// <summary>
        /// Reverses every incoming edge at the node except the parent edge, so that all edges there
        /// point away from the root, and then recurses through the outgoing edges. The walk relies
        /// on the graph being a tree, so that each edge is reached once.
        /// </summary>
        private void OrientEdges(int depth, Edge parentEdge)
        {
            rAp6 node = parentEdge == null ? FindRoot() : parentEdge.Target;
            if (node == null)
            {
                // When no root exists, nothing is oriented.
                return;
            }
            Phhn incoming = new Phhn(node.mApB(null));
            for (fqJR it = incoming.thhs(); it.vj5N(); it.fj57())
            {
                if (!it.SjnK.Equals(parentEdge))
                {
                    graph.ReverseEdge(it.SjnK);
                }
            }
            for (fqJR it = node.BApE(null); it.vj5N(); it.fj57())
            {
                OrientEdges(depth + 1, it.SjnK);
            }
        }

        private rAp6 FindRoot()
        {
            // Keeps the last node in iteration order that has more than one edge and is not fixed.
            // When no node qualifies, the method returns null.
            rAp6 root = null;
            for (gqJh it = graph.Vjbm(); it.vj5N(); it.fj57())
            {
                rAp6 node = it.qjnJ;
                if (node.EApx() > 1 && !fixedPoints.Contains(graph.JjK9(node)))
                {
                    root = node;
                }
            }
            return root;
        }

        private sealed class IntersectionHandler : lAu0.wAuB
        {
            public IntersectionHandler()
            {
            }

            /// <summary>
            /// Intersects the two segment lines with endpoints included and records the same point
            /// on both segments. The intersection sets drop duplicate points.
            /// </summary>
            public void Ej2q(object g, object h)
            {
                SegmentNode node1 = (SegmentNode)g;
                SegmentNode node2 = (SegmentNode)h;
                fl0g inter = BusRouterSupport.Intersect(node1.GetLine(), node2.GetLine(), true);
                if (inter != null)
                {
                    fhpl p = new fhpl(inter.X, inter.Y);
                    node1.AddIntersection(p);
                    node2.AddIntersection(p);
                }
            }
        }
    }

    private class SweepEvent : System.IComparable
    {
        /// <summary>
        /// The type values 0, 1 and 2 are the tie-break in CompareTo, applied to events at the same
        /// sweep coordinate.
        /// </summary>
        internal const int Start = 0;
        internal const int Point = 1;
        internal const int End = 2;

        private readonly int type;
        private readonly fhpl point;
        private readonly fhpl otherPoint;
        private readonly bool horizontal;
        private readonly bool isFixed;

        /// <summary>
        /// Creates a point event for the given point.
        /// </summary>
        internal SweepEvent(fhpl point, bool horizontal) : this(point, (fhpl)null, Point, horizontal, false)
        {
        }

        internal SweepEvent(fhpl point, fhpl otherPoint, int type, bool horizontal, bool isFixed)
        {
            this.otherPoint = otherPoint;
            this.type = type;
            this.point = point;
            this.horizontal = horizontal;
            this.isFixed = isFixed;
        }

        /// <returns>the type of this event.</returns>
        internal int GetEventType()
        {
            return type;
        }

        /// <returns>the coordinate of the point in sweep direction.</returns>
        private double GetSweepCoordinate()
        {
            return BusRouterSupport.GetCoordinate(point, horizontal);
        }

        internal fhpl GetPoint()
        {
            return point;
        }

        /// <returns>the sweep direction.</returns>
        internal bool IsHorizontal()
        {
            return horizontal;
        }

        public virtual bool e()
        {
            return isFixed;
        }

        public virtual int CompareTo(object obj)
        {
            SweepEvent other = (SweepEvent)obj;
            // Compares the sweep coordinates exactly and orders equal coordinates by their type
            // value through aA0I.a.
            int i = BusRouterSupport.Compare(GetSweepCoordinate(), other.GetSweepCoordinate());
            if (i == 0)
            {
                return aA0I.a(GetEventType(), other.GetEventType());
            }
            return i;
        }

        public override string ToString()
        {
            return "SweepEvent [" + GetTypeName(type) + ", horizontal=" + horizontal + ", fixed=" + isFixed + ", " + point + "]";
        }

        private static string GetTypeName(int type)
        {
            switch (type)
            {
                case End:
                    return "END";
                case Start:
                    return "START";
                case Point:
                    return "POINT";
                default:
                    return "NONE";
            }
        }
    }

    private class SegmentNode : pAuO
    {
        private readonly Edge edge;
        private readonly PA5Z line;
        private readonly vAxE bounds;
        private readonly ISet<object> intersections;

        internal SegmentNode(Edge edge)
        {
            // The path is normalized and must have exactly two points; otherwise the constructor
            // throws ArgumentException. The line and the bounds are then built from the array
            // after Mqfm.b has processed it.
            fhpl[] points = BusRouterSupport.Normalize(((LqyC)edge.Graph).hja6(edge).Fhp9());
            if (points.Length != 2)
            {
                throw new ArgumentException("Edge path length must be equal to 2.");
            }
            Mqfm.b((Array)points);
            this.edge = edge;
            line = new PA5Z(points[0].rhp3, points[0].LhpO, points[1].rhp3, points[1].LhpO);
            bounds = new vAxE(points[0].rhp3, points[0].LhpO, points[1].rhp3 - points[0].rhp3, points[1].LhpO - points[0].LhpO);
            intersections = new oqwb();
        }

        /// <summary>
        /// Returns the bounds of this segment.
        /// </summary>
        public virtual vAxE sjev()
        {
            return bounds;
        }

        /// <returns>the line of this segment.</returns>
        internal virtual PA5Z GetLine()
        {
            return line;
        }

        /// <returns>the original edge corresponding with this segment.</returns>
        internal virtual Edge GetEdge()
        {
            return edge;
        }

        /// <summary>
        /// Stores an intersection of this segment with another segment.
        /// </summary>
        /// <param name="p">the normalized point of an intersection</param>
        internal virtual void AddIntersection(fhpl p)
        {
            // The set ignores a point that is already stored, so a crossing reported twice is
            // recorded once.
            intersections.Add(p);
        }

        /// <returns>the sorted intersections of this segment including its end points.</returns>
        internal virtual qqOh GetPoints()
        {
            // Adds the path's end points when they are not already intersections.
            // SplitAtIntersections therefore sees more than two points only when an interior
            // crossing exists.
            qqOh result = new qqOh((IEnumerable<object>)intersections);
            fhpl[] points = BusRouterSupport.Normalize(((LqyC)edge.Graph).hja6(edge).Fhp9());
            if (!intersections.Contains(points[0]))
            {
                result.Add(points[0]);
            }
            if (!intersections.Contains(points[points.Length - 1]))
            {
                result.Add(points[points.Length - 1]);
            }
            Eqfc.c(result);
            return result;
        }
    }

    /// <summary>
    /// Weight map that turns large values into small weights relative to the largest value set.
    /// </summary>
    private class InvertedWeightMap : CAMh, IDataProvider, IDataAcceptor
    {
        /// <summary>
        /// max starts at double.MinValue and only finite values raise it. inner keeps the raw
        /// values unchanged.
        /// </summary>
        private double max;
        private readonly CAMh inner;
        private readonly double offset;

        internal InvertedWeightMap(CAMh inner, double offset)
        {
            this.inner = inner;
            this.offset = offset;
            max = double.MinValue;
        }

        public virtual CAMh a()
        {
            return inner;
        }

        public virtual void Set(object key, object value)
        {
            // Values that are not doubles are ignored.
            if (value is double)
            {
                SetDouble(key, gqw7.f((System.IConvertible)(double?)value));
            }
        }

        public virtual void SetDouble(object key, double value)
        {
            inner.SetDouble(key, value);
            if (!double.IsInfinity(value) && !double.IsNaN(value) && value > max)
            {
                max = value;
            }
        }

        public virtual object Get(object key)
        {
            return GetDouble(key);
        }

        public virtual double GetDouble(object key)
        {
            double value = inner.GetDouble(key);
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return 0;
            }
            // Weights are computed at read time from the current maximum: offset 1, max 10 and
            // value 4 give 7. NaN and infinite values read as 0.
            return offset + System.Math.Max(max - value, 0);
        }

        public virtual object a(object key)
        {
            return inner.Get(key);
        }

        /// <summary>
        /// Returns the raw stored value. a(object) does the same without converting to double.
        /// </summary>
        public virtual double b(object key)
        {
            return inner.GetDouble(key);
        }

        public virtual void SetInt(object key, int value)
        {
            // This map supports only double values, so the integer and boolean accessors throw
            // NotSupportedException.
            throw new NotSupportedException();
        }

        public virtual void SetBool(object key, bool value)
        {
            throw new NotSupportedException();
        }

        public virtual int GetInt(object key)
        {
            throw new NotSupportedException();
        }

        public virtual bool GetBool(object key)
        {
            throw new NotSupportedException();
        }
    }
  }
}
