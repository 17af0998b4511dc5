/*
 * bALm is a layout stage that re-routes the edges of a graph. ApplyLayout first works out which
 * edges are affected, from the scope or from the selection provider registered under PjkK. It then
 * routes them either through CoreLayout, possibly wrapped in FlA5 for labeling, or through mAw0
 * around gjcY. gjcY routes each bus on its own and then the remaining edges, calling Route once
 * per pass. Route rebuilds the partition and path search with their extension lists, routes edge
 * groups under a time budget, runs channel routing, optional rerouting and a polyline pass for
 * octilinear edges, and then repairs paths. The decomposition, partition, path search and channel
 * router live in fields that are created lazily and dropped after ApplyLayout unless Wjc0 was
 * called.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9
{
  /// <summary>
  /// Holds both the user settings and the state of a single run. edgeInfos, selectedEdges,
  /// affectedEdges and the cached routing objects are only meaningful during ApplyLayout.
  /// </summary>
  public class bALm : nAvr
  {
    /// <summary>
    /// Set only by Wjc0. While it is false, the finally block of ApplyLayout nulls pathSearch,
    /// partition, decomposition and channelRouter, so the next run rebuilds them through the
    /// factory methods.
    /// </summary>
    private bool keepRoutingObjects;
    private Plic partition;
    private Cl2s decomposition;
    private vlMK pathSearch;
    private hl2B channelRouter;
    /// <summary>
    /// Non-null only while gjcY runs or after ljcF. Ljk0 and DescriptorProvider read descriptors
    /// from it first, so during routing they see the per-run descriptors instead of the graph's
    /// provider.
    /// </summary>
    private eAsJ edgeInfos;
    private YA5z layoutData;
    private IDataProvider edgeDataProvider;
    private qAKz defaultEdgeLayoutDescriptor;
    /// <summary>
    /// Stored as a raw sbyte. The Qjkg setter lets only the values 0, 1 and 4 through.
    /// </summary>
    private sbyte scope;
    private object affectedEdgesKey;
    private object affectedNodesKey;
    private bool firstOption;
    private bool secondOption = true;
    private bool thirdOption;
    private bool integratedEdgeLabeling;
    private Grid grid;
    private bool rerouting;
    /// <summary>
    /// long.MaxValue means no limit. Sjcu and Route test for this value explicitly instead of
    /// subtracting elapsed time from it.
    /// </summary>
    private long maximumDuration = 9223372036854775807L;
    /// <summary>
    /// Set at the start of gjcY and used by Sjcu to measure elapsed time. Before the first gjcY it
    /// is zero.
    /// </summary>
    private long startTime;
    private khli abortHandler;
    private IList<object> partitionExtensions;
    private IList<object> pathSearchExtensions;
    private IComparer<object> edgeOrderComparer;
    private double minimumNodeToEdgeDistance = 10.0;
    internal bool QAL4 = true;
    /// <summary>
    /// When true, ApplyLayout routes through CreateCore, and Route passes a polyline selection to
    /// QAab and restores the DlAc.flAd provider at the end.
    /// </summary>
    internal bool yALS;
    /// <summary>
    /// Both maps are obtained from graph.Cjb0 in ApplyLayout and handed back with Fjbv on every
    /// exit path of that method.
    /// </summary>
    private XqXT selectedEdges;
    private XqXT affectedEdges;

    /// <summary>
    /// GetDescriptorFromGraph looks this key up per edge. An edge with no entry falls back to the
    /// shared default descriptor.
    /// </summary>
    [NotNull]
    public static readonly phhg<qAKz> pALU = new phhg<qAKz>(typeof (bALm), "EdgeRouter", "EdgeLayoutDescriptorDpKey");
    [NotNull]
    public static readonly phhg<dleg> OALF = new phhg<dleg>(typeof (bALm), "EdgeRouter", "BusDescriptorDpKey");
    [NotNull]
    public static readonly dhhX<double> WALT = new dhhX<double>(typeof (bALm), "EdgeRouter", "LabelCrossingPenaltyFactorDpKey");
    /// <summary>
    /// Route registers a fresh map under this key for each pass and removes it in its finally.
    /// Reroute reads it as a CAMh keyed by router.pYqn(edge).
    /// </summary>
    [NotNull]
    internal static readonly OqWP<IList<object>> DALB = new OqWP<IList<object>>(typeof (bALm), "EdgeRouter", "RegisteredEdgeInfoDpKey");

    /// <summary>
    /// Both data provider keys get their defaults here, and a new default descriptor is created.
    /// That descriptor object is kept for the life of the instance.
    /// </summary>
    public bALm([CanBeNull] jAYF core = null)
      : base(core)
    {
      this.affectedEdgesKey = (object) ElHJ.FlHt;
      this.affectedNodesKey = (object) ElHJ.hlHr;
      this.defaultEdgeLayoutDescriptor = new qAKz();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual long WjkU()
    {
      return this.maximumDuration;
    }

    /// <summary>
    /// Zero is accepted. Only negative values throw.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void wjkF(long value)
    {
      if (value < 0L)
        throw new ArgumentException("Negative Maximum Duration");
      this.maximumDuration = value;
    }

    [NotNull]
    public virtual qAKz PjkT
    {
      get
      {
        return this.defaultEdgeLayoutDescriptor;
      }
    }

    /// <summary>
    /// While routing, the per-run descriptors in edgeInfos take priority. Outside a run, the lookup
    /// goes through the graph provider with its fallback.
    /// </summary>
    [NotNull]
    protected internal virtual qAKz Ljk0([NotNull] Edge edge)
    {
      if (this.edgeInfos != null)
        return this.edgeInfos.b(edge);
      return this.GetDescriptorFromGraph(edge);
    }

    /// <summary>
    /// Never returns null as long as the default descriptor is set. A missing provider and a null
    /// entry both yield the same instance that PjkT exposes, so changing PjkT changes every edge
    /// without its own descriptor.
    /// </summary>
    private qAKz GetDescriptorFromGraph(Edge edge)
    {
      IDataProvider provider = edge.Graph.ijb7(bALm.pALU);
      if (provider != null)
      {
        qAKz descriptor = (qAKz) provider.Get((object) edge);
        if (descriptor != null)
          return descriptor;
      }
      return this.defaultEdgeLayoutDescriptor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool Ejkv()
    {
      return this.integratedEdgeLabeling;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void wjkB(bool value)
    {
      this.integratedEdgeLabeling = value;
    }

    /// <summary>
    /// Writes go to the default descriptor only. Edges that carry their own descriptor keep their
    /// style, and setting false forces Orthogonal whatever style was set before.
    /// </summary>
    [Obsolete("Use the routing style property on the edge layout descriptor instead. See the documentation for details.")]
    public virtual bool ejkE
    {
      get
      {
        return this.PjkT.Wj7h() == EdgeRouteStyle.Octilinear;
      }
      set
      {
        if (value)
          this.PjkT.vj7R(EdgeRouteStyle.Octilinear);
        else
          this.PjkT.vj7R(EdgeRouteStyle.Orthogonal);
      }
    }

    [Obsolete("Use the respective preferred length property on the edge layout descriptor instead. See the documentation for details.")]
    public virtual double ojkb
    {
      get
      {
        return this.PjkT.Sj7G();
      }
      set
      {
        this.PjkT.xj7P(value);
      }
    }

    [Obsolete("Use the respective maximum segment ratio property on the edge layout descriptor instead. See the documentation for details.")]
    public virtual double gjkN
    {
      get
      {
        return this.PjkT.Uj7j();
      }
      set
      {
        this.PjkT.oj7Y(value);
      }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool Pjkd()
    {
      return this.rerouting;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void Djkx(bool value)
    {
      this.rerouting = value;
    }

    /// <summary>
    /// Any value other than the raw values 0, 1 or 4 throws ArgumentException, and the field is
    /// left unchanged.
    /// </summary>
    public virtual Scope Qjkg
    {
      get
      {
        return (Scope) this.scope;
      }
      set
      {
        switch ((sbyte) value)
        {
          case 0:
          case 1:
          case 4:
            this.scope = (sbyte) value;
            break;
          default:
            throw new ArgumentException("Not a valid scope: " + (object) (sbyte) value);
        }
      }
    }

    [NotNull]
    public virtual object ujkW
    {
      get
      {
        return this.affectedNodesKey;
      }
      set
      {
        if (value == null)
          throw new ArgumentException("The given data provider key is null.");
        this.affectedNodesKey = value;
      }
    }

    [NotNull]
    public virtual object PjkK
    {
      get
      {
        return this.affectedEdgesKey;
      }
      set
      {
        if (value == null)
          throw new ArgumentException("The given data provider key is null.");
        this.affectedEdgesKey = value;
      }
    }

    [CanBeNull]
    public virtual IComparer<object> Tjkt
    {
      get
      {
        return this.edgeOrderComparer;
      }
      set
      {
        this.edgeOrderComparer = value;
      }
    }

    /// <summary>
    /// With RouteAllEdges every edge qualifies. Otherwise the flags copied into selectedEdges by
    /// ApplyLayout decide, and before those exist the answer is false.
    /// </summary>
    protected internal virtual bool Ujks([NotNull] Edge edge, [NotNull] Graph graph)
    {
      if (this.Qjkg == Scope.RouteAllEdges)
        return true;
      if (this.selectedEdges == null)
        return false;
      return this.selectedEdges.GetBool(edge);
    }

    /// <summary>
    /// Strict orthogonality test. A consecutive point pair fails only when it differs by more than
    /// 1E-06 in both rhp3 and LhpO. For example, a step of 5 in rhp3 and 0.5 in LhpO fails, while 5
    /// and 0.0000005 passes.
    /// </summary>
    internal static bool f(Edge edge, LqyC graph)
    {
      mhpm path = graph.hja6(edge);
      fhpl previous = (fhpl) null;
      qhmN points = path.Points();
      while (points.vj5N())
      {
        fhpl point = points.CjDf;
        if (previous != null && Math.Abs(previous.rhp3 - point.rhp3) > 1E-06 && Math.Abs(previous.LhpO - point.LhpO) > 1E-06)
          return false;
        previous = point;
        points.fj57();
      }
      return true;
    }

    /// <summary>
    /// Same walk as f, but with a tolerance of 1.000001. A step of 5 in rhp3 and 0.5 in LhpO
    /// therefore passes. MakeOrthogonal uses f and e together to find paths that are nearly but not
    /// exactly orthogonal.
    /// </summary>
    internal static bool e(Edge edge, LqyC graph)
    {
      mhpm path = graph.hja6(edge);
      fhpl previous = (fhpl) null;
      qhmN points = path.Points();
      while (points.vj5N())
      {
        fhpl point = points.CjDf;
        if (previous != null && Math.Abs(previous.rhp3 - point.rhp3) > 1.000001 && Math.Abs(previous.LhpO - point.LhpO) > 1.000001)
          return false;
        previous = point;
        points.fj57();
      }
      return true;
    }

    private static bool IsAxisParallel(fhpl first, fhpl second)
    {
      return Math.Abs(first.rhp3 - second.rhp3) < 1E-06 || Math.Abs(first.LhpO - second.LhpO) < 1E-06;
    }

    /// <summary>
    /// True when the difference in rhp3 lies strictly between 1E-06 and 1.000001. Otherwise the
    /// same test is applied to LhpO, but only if its difference exceeds 1E-06. Differences of 3 and
    /// 0.3 give true through the second test.
    /// </summary>
    private static bool IsNearlyAxisParallel(fhpl first, fhpl second)
    {
      if (Math.Abs(first.rhp3 - second.rhp3) > 1E-06 && Math.Abs(first.rhp3 - second.rhp3) < 1.000001)
        return true;
      if (Math.Abs(first.LhpO - second.LhpO) > 1E-06)
        return Math.Abs(first.LhpO - second.LhpO) < 1.000001;
      return false;
    }

    /// <summary>
    /// The angle is taken between second and the reversed first vector, and any value above pi is
    /// mirrored to 2pi minus the value. A raw 3pi/2 therefore becomes pi/2, which keeps results
    /// within the range that e, d, c and b test.
    /// </summary>
    private static double GetAngle(nhpx first, nhpx second)
    {
      double num = nhpx.Angle(second, new nhpx(-first.X, -first.Y));
      if (num > 3.1415926535897931)
        return 6.2831853071795862 - num;
      return num;
    }

    /// <summary>
    /// These angle tests each accept a 0.01 radian window: e around pi/2, d around 3pi/4, c around
    /// pi, and b around 0 or 2pi.
    /// </summary>
    internal static bool e(double angle)
    {
      return angle - 0.01 < 1.5707963267948966 && angle + 0.01 > 1.5707963267948966;
    }

    internal static bool d(double angle)
    {
      return angle - 0.01 < 2.356194490192345 && angle + 0.01 > 2.356194490192345;
    }

    internal static bool c(double angle)
    {
      return angle - 0.01 < 3.1415926535897931 && angle + 0.01 > 3.1415926535897931;
    }

    internal static bool b(double angle)
    {
      if (angle - 0.01 < 6.2831853071795862 && angle + 0.01 > 6.2831853071795862)
        return true;
      if (angle - 0.01 < 0.0)
        return angle + 0.01 > 0.0;
      return false;
    }

    /// <summary>
    /// Tests whether zjxd is below 1E-06. Callers treat such a segment as vertical: segment
    /// building keeps the X coordinate when c holds.
    /// </summary>
    internal static bool c(AA4F segment)
    {
      return Math.Abs(segment.zjxd()) < 1E-06;
    }

    internal static bool b(AA4F segment)
    {
      return Math.Abs(segment.Wjxg()) < 1E-06;
    }

    internal static bool a(AA4F segment)
    {
      return bALm.b(segment) || bALm.c(segment);
    }

    /// <summary>
    /// Returns false as soon as a segment passes neither b nor c, or has both zjxd and Wjxg exactly
    /// zero, or fails to switch between b and c relative to the segment before it. A path with no
    /// segments yields true.
    /// </summary>
    private static bool HasAlternatingSegments(mhpm path)
    {
      bool flag = true;
      AA4F previous = (AA4F) null;
      ohmq segments = path.ShpT();
      while (segments.vj5N())
      {
        AA4F segment = segments.xYv3;
        if (!bALm.a(segment) || segment.zjxd() == 0.0 && segment.Wjxg() == 0.0)
        {
          flag = false;
          break;
        }
        if (previous != null && !(bALm.b(previous) && bALm.c(segment)) && !(bALm.c(previous) && bALm.b(segment)))
        {
          flag = false;
          break;
        }
        previous = segment;
        segments.fj57();
      }
      return flag;
    }

    /// <summary>
    /// When EhpF is zero the result is false. The orientation is taken from the first segment. If
    /// any point leaves the first point's line, the path is not straight and the result is false.
    /// </summary>
    private static bool LeavesEndpointRange(mhpm path)
    {
      if (path.EhpF() == 0)
        return false;
      bool vertical = bALm.c(path.chp0(0));
      fhpl first = path.UhpB;
      qhmN points = path.Points();
      while (points.vj5N())
      {
        fhpl point = points.CjDf;
        if (vertical ? Math.Abs(point.X - first.X) > 1E-06 : Math.Abs(point.Y - first.Y) > 1E-06)
          return false;
        points.fj57();
      }
      // For a straight path, true means some point overshoots the span between UhpB and ihpe by
      // more than 1E-06. For example, a vertical path with LhpO values 0, 12, 10 gives true.
      if (vertical)
      {
        double minimum = Math.Min(path.UhpB.LhpO, path.ihpe.LhpO);
        double maximum = Math.Max(path.UhpB.LhpO, path.ihpe.LhpO);
        qhmN others = path.Points();
        while (others.vj5N())
        {
          fhpl other = others.CjDf;
          if (other.LhpO + 1E-06 < minimum || other.LhpO - 1E-06 > maximum)
            return true;
          others.fj57();
        }
      }
      else
      {
        double minimum = Math.Min(path.UhpB.rhp3, path.ihpe.rhp3);
        double maximum = Math.Max(path.UhpB.rhp3, path.ihpe.rhp3);
        qhmN others = path.Points();
        while (others.vj5N())
        {
          fhpl other = others.CjDf;
          if (other.rhp3 + 1E-06 < minimum || other.rhp3 - 1E-06 > maximum)
            return true;
          others.fj57();
        }
      }
      return false;
    }

    /// <summary>
    /// Drops each point that lies within 1E-06 of the point directly before it in the raw path, not
    /// of the last point kept. Each point is still compared with its raw predecessor.
    /// </summary>
    internal static fhpl[] d(Edge edge, LqyC graph)
    {
      Lqf3 points = new Lqf3();
      fhpl previous = (fhpl) null;
      qhmN iterator = graph.hja6(edge).Points();
      while (iterator.vj5N())
      {
        fhpl point = iterator.CjDf;
        if (previous == null || fhpl.Distance(previous, point) > 1E-06)
          points.Add((object) point);
        previous = point;
        iterator.fj57();
      }
      return (fhpl[]) points.ru(new fhpl[points.get_Count()]);
    }

    internal static bool c(Edge edge, LqyC graph)
    {
      return bALm.a(bALm.d(edge, graph), false);
    }

    /// <summary>
    /// Octilinear test. Both the first and the last segment must be axis-parallel, and every
    /// interior segment must be axis-parallel or diagonal, meaning |dx| and |dy| agree within 0.01.
    /// A step of 5 and 5 passes, 5 and 3 fails. Each turn against the previous longer segment must
    /// be near pi/2, 3pi/4, pi or 0.
    /// </summary>
    internal static bool a(fhpl[] points, bool strict)
    {
      if (points.Length < 2 || !bALm.IsAxisParallel(points[0], points[1]) || !bALm.IsAxisParallel(points[points.Length - 2], points[points.Length - 1]))
        return false;
      nhpx reference = new nhpx(points[1], points[0]);
      bool previousAxisParallel = true;
      for (int index = 1; index < points.Length - 1; ++index)
      {
        double num1 = Math.Abs(points[index].X - points[index + 1].X);
        double num2 = Math.Abs(points[index].Y - points[index + 1].Y);
        bool axisParallel = num1 < 0.01 || num2 < 0.01;
        // A segment shorter than 0.01 on both axes is skipped for the angle check and leaves
        // reference unchanged, but previousAxisParallel is still updated from it.
        if (num1 > 0.01 || num2 > 0.01)
        {
          if (!axisParallel && Math.Abs(num1 - num2) > 0.01)
            return false;
          nhpx direction = new nhpx(points[index + 1], points[index]);
          double angle = bALm.GetAngle(reference, direction);
          if (!bALm.e(angle) && !bALm.d(angle) && !bALm.c(angle) && !bALm.b(angle))
            return false;
          // In strict mode, two diagonal segments in a row are accepted only when the turn between
          // them is about pi.
          if (strict && !previousAxisParallel && !axisParallel && !bALm.c(angle))
            return false;
          reference = direction;
        }
        previousAxisParallel = axisParallel;
      }
      return true;
    }

    /// <summary>
    /// True only strictly inside (-1.000001, -0.999999).
    /// </summary>
    internal static bool a(double value)
    {
      return -1.000001 < value && value < -0.999999;
    }

    /// <summary>
    /// segments and values are paired by position. Each segment of length 1E-06 or less is dropped
    /// together with its paired value, and values is rewritten in place with the survivors. A null
    /// or empty segment list returns an empty array and leaves values untouched.
    /// </summary>
    private static AA4F[] RemoveShortSegments(IList<object> segments, IList<object> values)
    {
      if (segments == null || segments.Count == 0)
        return new AA4F[0];
      Lqf3 result = new Lqf3();
      Lqf3 keptValues = new Lqf3(values.Count);
      IIterator valueIterator = mqf8.c<object>(values);
      IIterator segmentIterator = mqf8.c<object>(segments);
      while (segmentIterator.HasNext())
      {
        AA4F segment = (AA4F) segmentIterator.Next();
        if (segment.bjxM() > 1E-06)
        {
          result.Add((object) segment);
          if (valueIterator.HasNext())
            keptValues.Add(valueIterator.Next());
        }
        else if (valueIterator.HasNext())
          valueIterator.Next();
      }
      values.Clear();
      mqf8.b<object>((ICollection<object>) values, (IEnumerable<object>) keptValues);
      return (AA4F[]) result.ru(new AA4F[result.get_Count()]);
    }

    /// <summary>
    /// Returns a null path, or one with at most one entry from EhpF, as it is. Otherwise builds a
    /// new path without consecutive points that are equal according to Equals.
    /// </summary>
    private static mhpm RemoveDuplicatePoints(mhpm path)
    {
      if (path == null || path.EhpF() <= 1)
        return path;
      Lqf3 points = new Lqf3(path.EhpF());
      fhpl previous = (fhpl) null;
      qhmN iterator = path.Points();
      while (iterator.vj5N())
      {
        fhpl point = iterator.CjDf;
        if (previous == null || !previous.Equals((object) point))
          points.Add((object) point);
        previous = point;
        iterator.fj57();
      }
      return new mhpm((IList<object>) points);
    }

    internal static AA4F[] b(Edge edge, LqyC graph)
    {
      return bALm.a(edge, graph, (IList<object>) new Lqf3());
    }

    /// <summary>
    /// Rebuilds the path as strictly alternating axis-parallel runs and adds one offset per run to
    /// distances. Example: (0,0) to (0,10) to (10,10), where c holds for the first segment and b
    /// for the second. The first run closes at (0,10) with offset 0, and the tail (0,10) to (10,10)
    /// is added after the loop.
    /// </summary>
    internal static AA4F[] a(Edge edge, LqyC graph, IList<object> distances)
    {
      IList<object> result = (IList<object>) new Lqf3();
      bool vertical = false;
      fhpl start = (fhpl) null;
      AA4F segment = (AA4F) null;
      AA4F[] segments = bALm.a(edge, graph);
      if (segments.Length == 0)
        return segments;
      for (int index = 0; index < segments.Length; ++index)
      {
        segment = segments[index];
        if (start == null)
        {
          start = segment.mjxT;
          vertical = bALm.c(segment);
        }
        else if (bALm.c(segment) && !vertical || bALm.b(segment) & vertical)
        {
          fhpl end;
          if (vertical)
          {
            end = new fhpl(start.X, segment.mjxT.Y);
            distances.Add((object) Math.Abs(start.X - segment.mjxT.X));
          }
          else
          {
            end = new fhpl(segment.mjxT.X, start.Y);
            distances.Add((object) Math.Abs(start.Y - segment.mjxT.Y));
          }
          result.Add((object) new AA4F(start, end));
          start = end;
          vertical = !vertical;
        }
        else if (!bALm.a(segment))
        {
          // A diagonal segment ends the run at the target's coordinate when the next segment turns
          // to the other orientation. Otherwise it ends halfway across the diagonal, and the
          // recorded offset is halved to match.
          AA4F next = index + 1 < segments.Length ? segments[index + 1] : (AA4F) null;
          bool flag = next != null && bALm.c(next) != vertical;
          fhpl target = segment.djx6;
          fhpl end;
          if (flag)
            end = vertical ? new fhpl(start.X, target.Y) : new fhpl(target.X, start.Y);
          else
            end = vertical ? new fhpl(start.X, target.Y - segment.Wjxg() / 2.0) : new fhpl(target.X - segment.zjxd() / 2.0, start.Y);
          result.Add((object) new AA4F(start, end));
          double num = Math.Abs(segment.mjxT.X - target.X);
          if (!flag)
            num /= 2.0;
          distances.Add((object) num);
          start = end;
          vertical = !vertical;
        }
      }
      // The last run always ends at the final segment's end. RemoveShortSegments then removes
      // zero-length runs together with their offsets.
      result.Add((object) new AA4F(start, segment.djx6));
      return bALm.RemoveShortSegments(result, distances);
    }

    /// <summary>
    /// Works on the deduplicated path, so repeated points produce no zero-length segments. One or
    /// fewer entries yields an empty array.
    /// </summary>
    internal static AA4F[] a(Edge edge, LqyC graph)
    {
      mhpm path = bALm.RemoveDuplicatePoints(graph.hja6(edge));
      if (path.EhpF() <= 1)
        return new AA4F[0];
      ohmq ohmq = path.ShpT();
      AA4F[] aa4FArray = new AA4F[ohmq.lj5o];
      int num = 0;
      while (ohmq.vj5N())
      {
        aa4FArray[num] = ohmq.xYv3;
        ohmq.fj57();
        ++num;
      }
      return aa4FArray;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool CjMj()
    {
      return this.firstOption;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void HjMY(bool value)
    {
      this.firstOption = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool rjkD()
    {
      return this.secondOption;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void Jjk8(bool value)
    {
      this.secondOption = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool njM3()
    {
      return this.thirdOption;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void sjMO(bool value)
    {
      this.thirdOption = value;
    }

    [CanBeNull]
    public virtual Grid mjkI
    {
      get
      {
        return this.grid;
      }
      set
      {
        this.grid = value;
      }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual double Ojky()
    {
      return this.minimumNodeToEdgeDistance;
    }

    /// <summary>
    /// Zero is allowed. The polyline pass in Route uses half of this value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void ijkS(double value)
    {
      if (value < 0.0)
        throw new ArgumentException("Negative minimum node-to-edge distance: " + (object) value);
      this.minimumNodeToEdgeDistance = value;
    }

    /// <summary>
    /// Route calls this once per pass with the cached decomposition, so every pass gets a fresh
    /// partition over the same decomposition.
    /// </summary>
    [NotNull]
    protected internal virtual Plic kjk4([NotNull] Cl2s decomposition)
    {
      return new Plic(decomposition);
    }

    /// <summary>
    /// Every entry of tjcH is cast to BliK and registered in list order. An entry of any other type
    /// throws InvalidCastException.
    /// </summary>
    protected virtual void OjkQ([NotNull] Plic partition)
    {
      IIterator IIterator = mqf8.c<object>(this.tjcH);
      while (IIterator.HasNext())
      {
        BliK extension = (BliK) IIterator.Next();
        partition.IYqV(extension);
      }
    }

    /// <summary>
    /// Run after routing. Each extension gets ajeM before it is removed from the partition with
    /// IYqq.
    /// </summary>
    protected virtual void Ajkz([NotNull] Plic partition)
    {
      IIterator IIterator = mqf8.c<object>(this.tjcH);
      while (IIterator.HasNext())
      {
        BliK extension = (BliK) IIterator.Next();
        extension.ajeM();
        partition.IYqq(extension);
      }
    }

    /// <summary>
    /// Built on first access and then returned as the live list, so changes made by callers persist
    /// for every later run of this instance.
    /// </summary>
    [NotNull]
    public virtual IList<object> tjcH
    {
      get
      {
        if (this.partitionExtensions == null)
        {
          this.partitionExtensions = (IList<object>) new Lqf3();
          this.partitionExtensions.Add((object) new pADJ());
          this.partitionExtensions.Add((object) new XA8P());
          this.partitionExtensions.Add((object) new hA8f());
          this.partitionExtensions.Add((object) new CA8V());
          this.partitionExtensions.Add((object) new VAKp());
          this.partitionExtensions.Add((object) new oArw());
          this.partitionExtensions.Add((object) new UACt());
        }
        return this.partitionExtensions;
      }
    }

    [NotNull]
    protected virtual vlMK WjcV()
    {
      return new vlMK();
    }

    protected virtual void rjcq([NotNull] vlMK pathSearch)
    {
      IIterator IIterator = mqf8.c<object>(this.Fjcl);
      while (IIterator.HasNext())
      {
        qAoN extension = (qAoN) IIterator.Next();
        pathSearch.JYln(extension);
      }
    }

    /// <summary>
    /// Built lazily, like tjcH. The single LAsi instance is handed to XAo1 and also added to the
    /// list itself, so both entries refer to one object.
    /// </summary>
    [NotNull]
    public virtual IList<object> Fjcl
    {
      get
      {
        if (this.pathSearchExtensions == null)
        {
          this.pathSearchExtensions = (IList<object>) new Lqf3();
          this.pathSearchExtensions.Add((object) new cAWI());
          this.pathSearchExtensions.Add((object) new QAab());
          this.pathSearchExtensions.Add((object) new SAXt());
          this.pathSearchExtensions.Add((object) new dAs6());
          this.pathSearchExtensions.Add((object) new WAtl());
          this.pathSearchExtensions.Add((object) new zADw());
          this.pathSearchExtensions.Add((object) new bADk());
          this.pathSearchExtensions.Add((object) new cAt6());
          this.pathSearchExtensions.Add((object) new CAD1());
          this.pathSearchExtensions.Add((object) new OADz());
          this.pathSearchExtensions.Add((object) new DAKO());
          this.pathSearchExtensions.Add((object) new wAoo());
          LAsi sharedExtension = new LAsi();
          this.pathSearchExtensions.Add((object) new XAo1(sharedExtension));
          this.pathSearchExtensions.Add((object) new CADr());
          this.pathSearchExtensions.Add((object) new RAC0());
          this.pathSearchExtensions.Add((object) new xA8a());
          this.pathSearchExtensions.Add((object) new fAwa());
          this.pathSearchExtensions.Add((object) new YAXy());
          this.pathSearchExtensions.Add((object) new aA81());
          this.pathSearchExtensions.Add((object) new KAD6());
          this.pathSearchExtensions.Add((object) new zAsc());
          this.pathSearchExtensions.Add((object) new hAat());
          this.pathSearchExtensions.Add((object) new wADA());
          this.pathSearchExtensions.Add((object) sharedExtension);
          this.pathSearchExtensions.Add((object) new FA4X());
          this.pathSearchExtensions.Add((object) new jA85());
          this.pathSearchExtensions.Add((object) new TA83());
        }
        return this.pathSearchExtensions;
      }
    }

    [NotNull]
    protected virtual hl2B qjcR()
    {
      return new hl2B();
    }

    [NotNull]
    protected virtual El27 hjcG()
    {
      return new El27();
    }

    [NotNull]
    protected virtual DlNB NjcP([NotNull] vlMK pathSearch, [NotNull] QlNU configuration)
    {
      return new DlNB(pathSearch, configuration);
    }

    /// <summary>
    /// The configuration keeps a reference to this instance, so it can read the current settings
    /// and edgeInfos during the pass.
    /// </summary>
    [NotNull]
    protected virtual QlNU ejcj([NotNull] LqyC graph, [NotNull] klQi grouping)
    {
      return new QlNU(graph, grouping, this);
    }

    /// <summary>
    /// Produces the lists of edges that are routed together. Edges count only if fjbI holds for
    /// them or includeAll is set. The edges cursor is consumed, so each call needs a fresh one.
    /// </summary>
    private IList<object> CreateEdgeGroups(fqJR edges, eAsJ infos, bool includeAll)
    {
      qqOh qqOh = new qqOh();
      // When infos.i() is false, no group structure is used and every counted edge becomes its own
      // single-edge list.
      if (!infos.i())
      {
        for (; edges.vj5N(); edges.fj57())
        {
          Edge edge = edges.SjnK;
          if (includeAll || infos.fjbI(edge))
            qqOh.Add((object) new Phhn(edge));
        }
        return (IList<object>) qqOh;
      }
      Bqwq groupEdges = new Bqwq();
      qqOh result = new qqOh();
      IIterator IIterator = mqf8.c<object>(infos.n());
      while (IIterator.HasNext())
      {
        nAJd group = (nAJd) IIterator.Next();
        Phhn members = new Phhn();
        groupEdges.set_Item(group, members);
        // Groups for which f() holds get their representative Vjew routed as a single-edge list in
        // result, provided fjbI holds for it. Representatives are skipped in the later edge walk.
        if (group.f())
        {
          Edge representative = group.Vjew();
          if (infos.fjbI(representative))
            result.Add((object) new Phhn(representative));
        }
      }
      for (; edges.vj5N(); edges.fj57())
      {
        Edge edge = edges.SjnK;
        if (includeAll || infos.fjbI(edge))
        {
          nAJd group = infos.i(edge);
          if (group == null)
            qqOh.Add((object) new Phhn(edge));
          else if ((object) group.Vjew() != (object) edge)
            ((Phhn) groupEdges.get_Item(group)).Add((object) edge);
        }
      }
      // Only non-empty member lists are kept. Lists of groups for which f() holds are sorted
      // first. The lists are gathered in qqOh and combined with result through sqOo.
      IIterator = mqf8.c<object>(infos.n());
      while (IIterator.HasNext())
      {
        nAJd group = (nAJd) IIterator.Next();
        Phhn members = (Phhn) groupEdges.get_Item(group);
        if (!members.kqOp())
        {
          if (group.f())
            this.SortGroup(members, infos);
          qqOh.bqOR(members);
        }
      }
      result.sqOo(qqOh);
      return (IList<object>) result;
    }

    /// <summary>
    /// Lists with zero or one edge are left as they are.
    /// </summary>
    private void SortGroup(Phhn group, eAsJ infos)
    {
      if (group.Count <= 1)
        return;
      group.iqOg((IComparer<object>) new bALm.GroupEdgeComparer(infos));
    }

    /// <summary>
    /// Returns the single value 255 for lqzF.Any. Otherwise it collects 1, 4, 8 and 2, in that
    /// order, for each side whose absolute or flow-relative direction the candidate allows. North
    /// plus East yields {1, 2}, and no match yields an empty array.
    /// </summary>
    private static int[] GetDirections(LllN candidate)
    {
      if (candidate.WjI7() == lqzF.Any)
        return new int[1]{ 255 };
      int[] numArray = new int[4];
      int count = 0;
      if (candidate.WjIM(lqzF.North) || candidate.WjIM(lqzF.LeftInFlow))
        numArray[count++] = 1;
      if (candidate.WjIM(lqzF.South) || candidate.WjIM(lqzF.RightInFlow))
        numArray[count++] = 4;
      if (candidate.WjIM(lqzF.West) || candidate.WjIM(lqzF.AgainstTheFlow))
        numArray[count++] = 8;
      if (candidate.WjIM(lqzF.East) || candidate.WjIM(lqzF.WithTheFlow))
        numArray[count++] = 2;
      if (count == numArray.Length)
        return numArray;
      int[] numArray1 = new int[count];
      for (int index = 0; index < count; ++index)
        numArray1[index] = numArray[index];
      return numArray1;
    }

    /// <summary>
    /// Returns early unless one of the three flags on infos holds. Otherwise infos.c runs for every
    /// graph edge.
    /// </summary>
    private static void InitializeEdges(LqyC graph, eAsJ infos)
    {
      if (!infos.f() && !infos.Vjew() && !infos.BjeZ())
        return;
      for (fqJR fqJr = graph.Cjbp(); fqJr.vj5N(); fqJr.fj57())
        infos.c(fqJr.SjnK);
    }

    /// <summary>
    /// Any candidate covering more than one value from GetDirections is replaced by one candidate
    /// per value. Fixed candidates (XjIk) keep Qjx2, VjIx and EjIW through nllc, and free ones keep
    /// EjIW through wllk. A North-or-South candidate becomes two, with 1 and 4.
    /// </summary>
    private static void SplitPortCandidates(LqyC graph, eAsJ infos, bool source)
    {
      if (!infos.f())
        return;
      for (fqJR fqJR = graph.Cjbp(); fqJR.vj5N(); fqJR.fj57())
      {
        Edge sjnK = fqJR.SjnK;
        ICollection<object> collection = infos.a(sjnK, source);
        if (collection == null)
          continue;
        bool flag = false;
        qqOh candidates = new qqOh();
        IIterator IIterator = mqf8.c<object>(collection);
        while (IIterator.HasNext())
        {
          LllN candidate = (LllN) IIterator.Next();
          int[] numArray = bALm.GetDirections(candidate);
          if (numArray.Length > 1)
          {
            flag = true;
            for (int index = 0; index < numArray.Length; ++index)
            {
              LllN llN = candidate.XjIk ? LllN.nllc(candidate.Qjx2(), candidate.VjIx(), (lqzF) numArray[index], candidate.EjIW()) : LllN.wllk((lqzF) numArray[index], candidate.EjIW());
              candidates.Add((object) llN);
            }
          }
          else
            candidates.Add((object) candidate);
        }
        // The candidate list on infos is replaced only when at least one candidate was split.
        // Lists with nothing to split stay the same object.
        if (flag)
          infos.a(sjnK, (ICollection<object>) candidates, source);
      }
    }

    /// <summary>
    /// fjMc runs before anything else, even on a graph for which vAmy is zero, in which case the
    /// method ends without registering any data.
    /// </summary>
    public override void ApplyLayout([NotNull] LqyC graph)
    {
      if (this.fjMc != null)
        this.fjMc.ApplyLayout(graph);
      if (graph.vAmy() == 0)
        return;
      this.abortHandler = khli.shl7(graph);
      this.ijiU(graph);
      VAya preparation = new VAya(graph, this);
      preparation.b();
      preparation.c();
      this.layoutData = preparation.a();
      // selectedEdges copies the flags from the provider under PjkK. Ujks reads those flags when
      // the scope is not RouteAllEdges.
      this.selectedEdges = graph.Cjb0();
      IDataProvider iamr = graph.ijb7(this.PjkK);
      if (iamr != null)
      {
        for (fqJR fqJr = graph.Cjbp(); fqJr.vj5N(); fqJr.fj57())
        {
          Edge sjnK = fqJr.SjnK;
          this.selectedEdges.SetBool(sjnK, iamr.GetBool(sjnK));
        }
      }
      bool flag = false;
      this.affectedEdges = graph.Cjb0();
      for (fqJR fqJr = graph.Cjbp(); fqJr.vj5N(); fqJr.fj57())
      {
        Edge sjnK = fqJr.SjnK;
        if (this.Ujks(sjnK, graph))
        {
          this.affectedEdges.SetBool(sjnK, true);
          flag = true;
        }
      }
      // With no affected edge, only the optional label placement runs. Both maps are released and
      // preparation.d is called before the early return.
      if (!flag)
      {
        if (this.integratedEdgeLabeling && this.layoutData.a())
          kAt7.a(graph, this, (IlCw) null, (oqwb) null, (oqwb) null);
        graph.Fjbv(this.selectedEdges);
        graph.Fjbv(this.affectedEdges);
        preparation.d();
        return;
      }
      // The label selection provider is mirrored under VAKp.mAK9 only for the duration of the
      // routing and is removed in the finally.
      IDataProvider labelSelection = graph.ijb7(DlAc.DlAg);
      if (labelSelection != null)
        graph.ujeh(VAKp.mAK9, labelSelection);
      try
      {
        if (this.yALS)
        {
          this.CreateCore(graph).ApplyLayout(graph);
        }
        else
        {
          // mAw0 is given the affected edges and the time limit from Sjcu, which is read after
          // gjcY has set startTime.
          mAw0 mAw0 = new mAw0(graph, this);
          mAw0.a(this.affectedEdges);
          this.gjcY(graph);
          if (this.integratedEdgeLabeling)
            kAt7.b(graph, this);
          ((gAOt) mAw0).a(this.Sjcu());
          mAw0.b();
        }
      }
      finally
      {
        if (labelSelection != null)
          graph.Ijbk(VAKp.mAK9);
        graph.Fjbv(this.selectedEdges);
        graph.Fjbv(this.affectedEdges);
        // The objects are cleared even when routing throws, unless Wjc0 asked for them to be kept.
        if (!this.keepRoutingObjects)
        {
          this.pathSearch = (vlMK) null;
          this.partition = (Plic) null;
          this.decomposition = (Cl2s) null;
          this.channelRouter = (hl2B) null;
        }
      }
      preparation.d();
    }

    /// <summary>
    /// With integrated labeling on and no DlAc.flAd provider, the core is wrapped in FlA5, and the
    /// labels of edges that are not affected are excluded. Without both conditions, the plain
    /// CoreLayout is returned.
    /// </summary>
    private jAYF CreateCore(LqyC graph)
    {
      bALm.CoreLayout core = new bALm.CoreLayout(this);
      if (graph.ijb7(DlAc.flAd) == null && this.integratedEdgeLabeling)
      {
        FlA5 flA5 = new FlA5();
        flA5.Xj8L(true);
        flA5.Wj87(true);
        flA5.VjaZ(false);
        flA5.cjMx(core);
        CAMh excludedLabels = uhOT.ehOg();
        fqJR fqJr = graph.Cjbp();
        while (fqJr.vj5N())
        {
          Edge edge = fqJr.SjnK;
          if (!this.affectedEdges.GetBool(edge))
          {
            PAYe[] labels = graph.bjL5(edge);
            if (labels != null)
            {
              for (int index = 0; index < labels.Length; ++index)
                excludedLabels.SetBool(labels[index], true);
            }
          }
          fqJr.fj57();
        }
        // The DlAg provider is replaced by an OR of the excluded labels and the previous provider.
        // The CoreLayout restores the previous one, or removes the key if there was none, after it
        // runs.
        IDataProvider previous = graph.ijb7(DlAc.DlAg);
        graph.ujeh(DlAc.DlAg, new bALm.CombinedProvider(excludedLabels, previous));
        core.SetPreviousProvider(previous);
        return flA5;
      }
      return core;
    }

    /// <summary>
    /// A fresh eAsJ is built for this run and disposed in the finally. Everything inside, including
    /// every Route call, sees it through edgeInfos.
    /// </summary>
    internal virtual void gjcY(LqyC g)
    {
      this.startTime = gqw7.d();
      bALm.OnStart(this.startTime);
      wlMu.a();
      this.edgeInfos = new eAsJ(g, this.PjkT, this.affectedEdges, true);
      try
      {
        IList<object> buses = cAWI.a(g, this.edgeInfos);
        // If mqf8.b holds for the bus list, there is a single Route pass with no current bus.
        if (mqf8.b<object>((ICollection<object>) buses))
        {
          this.edgeInfos.a((jAWH) null);
          this.Route(g, this.startTime);
          return;
        }
        chOO hider = new chOO(g);
        double val1 = 0.0;
        // val1 becomes the largest KjNz among edges whose penalty settings have a positive
        // bends-in-node-to-edge-distance penalty. Edges for which fjbI holds are given to
        // hider.xjbP before any bus is routed.
        for (fqJR fqJr1 = g.Cjbp(); fqJr1.vj5N(); fqJr1.fj57())
        {
          Edge sjnK1 = fqJr1.SjnK;
          qAKz qakz = this.edgeInfos.b(sjnK1);
          if (qakz != null && qakz.xj7x.GetBendsInNodeToEdgeDistancePenalty() > 0.0)
            val1 = Math.Max(val1, qakz.KjNz());
          if (this.edgeInfos.fjbI(sjnK1))
            hider.xjbP(sjnK1);
        }
        XqXT storedPaths = g.Cjb0();
        DqDb DqDb = VlAI.slVu(g, g.Vjbm());
        // The sum of Aj2A and Vj2V of the DqDb from VlAI.slVu normalizes path length in
        // GetBusCost.
        double num = DqDb.Aj2A + DqDb.Vj2V;
        IIterator IIterator = mqf8.c<object>(buses);
        while (IIterator.HasNext())
        {
          jAWH bus = (jAWH) IIterator.Next();
          this.edgeInfos.a(bus);
          hider.XY6N(bus.f());
          cAWI.a(g, this.edgeInfos, this, bus, val1);
          this.Route(g, gqw7.d());
          double cost = bALm.GetBusCost(bus, g, this.edgeInfos, num);
          cAWI.a(g, bus, this.edgeInfos);
          // An alternative is tried only with at least four edges in Vjew. Seven edges give min(3,
          // 3) = 3, and three edges give 1, so no alternative.
          int maximumCount = Math.Min(3, bus.Vjew().Count / 2);
          dleg busDescriptor = bus.d();
          if (!bus.i() && busDescriptor.eYAX() && maximumCount > 1 && this.Sjcu() > 0L)
          {
            mhpm previousPath = busDescriptor.hYAg;
            bALm.StorePaths(bus.f(), storedPaths, g);
            jAWH alternative = new jAWH(bus.f(), busDescriptor);
            alternative.a(maximumCount);
            this.edgeInfos.a(alternative);
            cAWI.a(g, this.edgeInfos, this, alternative, val1);
            this.Route(g, gqw7.d());
            this.RouteBusComponents(alternative, g, this.edgeInfos);
            double alternativeCost = bALm.GetBusCost(alternative, g, this.edgeInfos, num);
            cAWI.a(g, alternative, this.edgeInfos);
            // The alternative is dropped only if it costs strictly more. The stored paths, the
            // descriptor path hYAg and the current bus are then restored. A tie keeps the
            // alternative.
            if (alternativeCost > cost)
            {
              bALm.RestorePaths(bus.f(), (IDataProvider) storedPaths, g);
              busDescriptor.OYAo(previousPath);
              this.edgeInfos.a(bus);
            }
          }
          // After its bus is done, each bus edge is marked false through edgeInfos.e.
          for (fqJR fqJr = bus.f().thhs(); fqJr.vj5N(); fqJr.fj57())
            this.edgeInfos.e(fqJr.SjnK, false);
        }
        g.Fjbv(storedPaths);
        this.edgeInfos.a((jAWH) null);
        // If hider still holds entries after all buses, xY6i runs and a final Route pass with no
        // current bus follows.
        if (hider.DY65().lj5o > 0)
        {
          hider.xY6i();
          this.Route(g, gqw7.d());
        }
      }
      finally
      {
        this.edgeInfos.e();
        this.edgeInfos = (eAsJ) null;
      }
    }

    /// <summary>
    /// Returns 0 once the abort handler's nYq9 reports true, and long.MaxValue when no limit is
    /// set. Otherwise returns the remaining time, floored at 0. With a limit of 5000 and a start at
    /// 1000, the time 3500 gives 2500 and 7000 gives 0.
    /// </summary>
    internal virtual long Sjcu()
    {
      if (this.abortHandler != null && this.abortHandler.nYq9())
        return 0L;
      if (this.maximumDuration == long.MaxValue)
        return long.MaxValue;
      return Math.Max(0L, this.maximumDuration - (gqw7.d() - this.startTime));
    }

    /// <summary>
    /// An entry in edgeDataProvider wins, then layoutData, then null.
    /// </summary>
    internal virtual sA54 Fjc3(Edge edge)
    {
      if (this.edgeDataProvider != null && this.edgeDataProvider.Get((object) edge) != null)
        return (sA54) this.edgeDataProvider.Get((object) edge);
      if (this.layoutData != null)
        return (sA54) (object) this.layoutData.PjMr(edge);
      return (sA54) null;
    }

    internal virtual IDataProvider mjcO()
    {
      return this.edgeDataProvider;
    }

    internal virtual void jjc1(IDataProvider provider)
    {
      this.edgeDataProvider = provider;
    }

    private static double GetPathLength(mhpm path)
    {
      double num = 0.0;
      for (ohmq ohmq = path.ShpT(); ohmq.vj5N(); ohmq.fj57())
      {
        AA4F segment = ohmq.xYv3;
        num += segment.bjxM();
      }
      return num;
    }

    /// <summary>
    /// Cost is bend penalty times (EhpF minus 2) per edge, plus length penalty times total length
    /// divided by size. The length sums each part's d() segment and all edge paths. All penalties
    /// come from the first edge. Example: two edges with EhpF 4, length 300, size 600 and length
    /// penalty 2 give 4 bend penalties plus 1.0.
    /// </summary>
    private static double GetBusCost(jAWH bus, LqyC graph, eAsJ infos, double size)
    {
      Edge first = bus.f().Vhha();
      PenaltySettings gaik = infos.b(first).xj7x;
      double num1 = 0.0;
      double num2 = 0.0;
      IIterator IIterator = mqf8.c<object>(bus.sj2T());
      while (IIterator.HasNext())
      {
        PAWL pawl = (PAWL) IIterator.Next();
        num2 += pawl.d().bjxM();
        fqJR edges = pawl.e().QApv();
        while (edges.vj5N())
        {
          Edge sjnK = edges.SjnK;
          mhpm path = graph.hja6(sjnK);
          int num3 = path.EhpF() - 2;
          num1 += num3 * gaik.GetBendPenalty();
          num2 += bALm.GetPathLength(path);
          edges.fj57();
        }
      }
      num1 += num2 / size * gaik.GetEdgeLengthPenalty();
      return num1;
    }

    /// <summary>
    /// Paths are kept in the XqXT by edge so that RestorePaths can write them back with HjaB after
    /// a worse alternative.
    /// </summary>
    private static void StorePaths(Phhn edges, XqXT paths, LqyC graph)
    {
      fqJR fqJr = edges.thhs();
      while (fqJr.vj5N())
      {
        Edge sjnK = fqJr.SjnK;
        paths.Set(sjnK, graph.hja6(sjnK));
        fqJr.fj57();
      }
    }

    private static void RestorePaths(Phhn edges, IDataProvider paths, LqyC graph)
    {
      fqJR fqJr = edges.thhs();
      while (fqJr.vj5N())
      {
        Edge sjnK = fqJr.SjnK;
        mhpm path = (mhpm) paths.Get(sjnK);
        graph.HjaB(sjnK, path);
        fqJr.fj57();
      }
    }

    /// <summary>
    /// Returns at once if any part has a null b(). Parts are otherwise grouped by their b() key in
    /// first-seen order.
    /// </summary>
    private void RouteBusComponents(jAWH bus, LqyC graph, eAsJ infos)
    {
      IIterator parts = mqf8.c<object>(bus.sj2T());
      while (parts.HasNext())
      {
        if (((PAWL) parts.Next()).b() == null)
          return;
      }
      Bqwq groupsByKey = new Bqwq();
      Lqf3 groups = new Lqf3();
      IIterator uV1w1 = mqf8.c<object>(bus.sj2T());
      while (uV1w1.HasNext())
      {
        PAWL pawl = (PAWL) uV1w1.Next();
        object key = pawl.b();
        bALm.EdgeGroup group = (bALm.EdgeGroup) groupsByKey.get_Item(key);
        if (group == null)
        {
          group = new bALm.EdgeGroup();
          groupsByKey.set_Item(key, group);
          groups.Add((object) group);
        }
        group.AddPart(pawl);
      }
      Lqf3 singleEdgeGroups = new Lqf3();
      IIterator uV1w2 = groups.ri();
      while (uV1w2.HasNext())
      {
        bALm.EdgeGroup group = (bALm.EdgeGroup) uV1w2.Next();
        // Groups covering several edges get their edges marked false. Single-edge groups instead
        // get their parts marked false and are re-routed below.
        if (group.GetCount() != 1)
        {
          group.MarkEdges(false, infos);
        }
        else
        {
          singleEdgeGroups.Add((object) group);
          group.MarkParts(false);
        }
      }
      // The extra Route pass runs only if some single-edge group exists. The bus is set as current
      // for that pass, cleared afterwards, and the parts are marked true again.
      if (singleEdgeGroups.rr())
        return;
      infos.a(bus);
      this.Route(graph, gqw7.d());
      infos.a((jAWH) null);
      IIterator uV1w3 = singleEdgeGroups.ri();
      while (uV1w3.HasNext())
        ((bALm.EdgeGroup) uV1w3.Next()).MarkParts(true);
    }

    /// <summary>
    /// The providers are registered under the xA4Y keys only while xA4Y runs and are removed
    /// immediately afterwards.
    /// </summary>
    private void RunSubLayout(LqyC graph, bool includeLabels)
    {
      graph.ujeh(xA4Y.UA4u, new bALm.DescriptorProvider(this));
      eAsJ eAsJ = this.Hjkq();
      graph.ujeh(xA4Y.WA43, new bALm.EdgeFilterProvider(this, eAsJ, includeLabels, graph));
      new xA4Y(this.edgeInfos).ApplyLayout(graph);
      graph.Ijbk(xA4Y.UA4u);
      graph.Ijbk(xA4Y.WA43);
    }

    private void Route(LqyC graph, long start)
    {
      this.abortHandler.nYq9();
      // Port candidates are split for both ends before SAXt.a builds the candidate map, so the map
      // holds only candidates with one value each.
      bALm.InitializeEdges(graph, this.edgeInfos);
      bALm.SplitPortCandidates(graph, this.edgeInfos, true);
      bALm.SplitPortCandidates(graph, this.edgeInfos, false);
      XqXT portCandidates = SAXt.a(graph, this, this.edgeInfos);
      // The partition is rebuilt on every pass, while the decomposition is reused from its field.
      this.partition = this.kjk4(this.GetDecomposition());
      this.OjkQ(this.partition);
      IDataProvider labelProvider = graph.ijb7(DlAc.flAd);
      XqXT polylineSelection = this.yALS ? uhOT.ahOd() : (XqXT) null;
      Lqf3 fixedEdges = QAab.a(graph, this, this.edgeInfos, polylineSelection);
      Lqf3 portEdges = YAXy.a(graph, this.edgeInfos, portCandidates);
      Bqwq portMap = YAXy.b(graph, this.edgeInfos);
      klQi grouping;
      QlNU configuration;
      // The preliminary pass runs unless rr holds for both portEdges and fixedEdges and r1 holds
      // for portMap. It lets YAXy assign ports with a throwaway grouping and configuration. The
      // path search and partition are then reset with rjb3, and the grouping is released.
      if (!portEdges.rr() || !portMap.r1() || !fixedEdges.rr())
      {
        grouping = new klQi(graph);
        configuration = this.ejcj(graph, grouping);
        configuration.kYhG(start);
        this.partition.IYqP(configuration);
        this.pathSearch = this.ljcT();
        this.rjcq(this.pathSearch);
        this.pathSearch.IYqP(configuration);
        YAXy.a(graph, this, this.edgeInfos, portCandidates, portMap, portEdges);
        YAXy.a(graph, grouping, this, this.edgeInfos, portCandidates, portEdges);
        this.edgeInfos.sj2T();
        this.pathSearch.rjb3();
        this.partition.rjb3();
        grouping.TjeK();
      }
      // From here the real pass begins, with a fresh DALB map, a fresh grouping and a fresh
      // configuration. The finally below releases the grouping and the map.
      graph.ujeh(bALm.DALB, uhOT.ehOg());
      grouping = new klQi(graph);
      configuration = this.ejcj(graph, grouping);
      configuration.kYhG(start);
      this.partition.IYqP(configuration);
      this.pathSearch = this.ljcT();
      this.rjcq(this.pathSearch);
      this.pathSearch.IYqP(configuration);
      this.channelRouter = this.GetChannelRouter();
      dAs6.a(graph, this.edgeInfos, this);
      bool keepLabels = this.yALS && this.Ejkv() && graph.ijb7(DlAc.flAd) != null && (object) this.partition.Ujc9() is El27;
      NAB6 labelData = (NAB6) null;
      if (keepLabels)
      {
        labelData = new NAB6();
        qALQ.b(configuration, labelData);
      }
      SAXt.a(graph, grouping, this, this.edgeInfos, portCandidates, this.Sjcu() > 0L);
      // A comparer set through Tjkt wins over the default one from Bjcm. It is given to graph.hjbU
      // before the edges are enumerated.
      IComparer<object> comparer = this.Tjkt != null ? this.Tjkt : this.Bjcm(graph, configuration);
      graph.hjbU(comparer);
      try
      {
        bool unlimited = this.WjkU() == long.MaxValue;
        XqXT polylineEdges = (XqXT) null;
        int routedCount = 0;
        XqXT originalPaths = uhOT.ahOd();
        // Edges to be routed are counted, and octilinear ones are flagged for the polyline pass.
        // Every other edge goes through MakeOrthogonal, which saves its original path for
        // restoration after routing.
        for (fqJR fqJr = graph.Cjbp(); fqJr.vj5N(); fqJr.fj57())
        {
          Edge edge = fqJr.SjnK;
          if (this.edgeInfos.fjbI(edge))
          {
            ++routedCount;
            if (this.edgeInfos.b(edge).Wj7h() == EdgeRouteStyle.Octilinear)
            {
              if (polylineEdges == null)
                polylineEdges = uhOT.ahOd();
              polylineEdges.SetBool(edge, true);
            }
          }
          else
            bALm.MakeOrthogonal(graph, edge, originalPaths);
        }
        DlNB router = this.NjcP(this.pathSearch, configuration);
        if (unlimited)
        {
          router.pYhX(long.MaxValue);
        }
        else
        {
          // Each edge's share is the full limit from WjkU divided by the number of routed edges,
          // at least 100. A limit of 10000 with 40 edges gives 250, and with 200 edges 50 is
          // raised to 100.
          long share = this.WjkU() / Math.Max(1, routedCount);
          router.pYhX(Math.Max(100L, share));
        }
        XqXT routedEdges = uhOT.ahOd();
        Phhn routedList = new Phhn();
        IIterator groups = mqf8.c<object>(this.CreateEdgeGroups(graph.Cjbp(), this.edgeInfos, false));
        while (groups.HasNext())
        {
          this.abortHandler.nYq9();
          Phhn group = (Phhn) groups.Next();
          router.zYh3(group);
          if (unlimited)
          {
            router.fYho(long.MaxValue);
          }
          else
          {
            // A group's budget is its share of the edges still unrouted. With 20 edges to route, 8
            // already routed and a group of 3, it gets 3/12 = 0.25 of configuration.iYhj(). An
            // edge that failed keeps counting as remaining.
            int remaining = routedCount - routedList.Count;
            double ratio = remaining > 0 ? (double) group.Count / (double) remaining : 1.0;
            router.fYho(gqw7.c(ratio * configuration.iYhj()));
          }
          this.pathSearch.MYlQ(router);
          NlNJ result = router.UYh5();
          for (fqJR fqJr = group.thhs(); fqJr.vj5N(); fqJr.fj57())
          {
            Edge edge = fqJr.SjnK;
            // An edge counts as routed only if the router's result holds a path for it. Only
            // routed edges reach channel routing and rerouting.
            if (result.hja6(edge) != null)
            {
              routedEdges.SetBool(edge, true);
              routedList.Add((object) edge);
            }
            else
              routedEdges.SetBool(edge, false);
          }
        }
        this.abortHandler.nYq9();
        hl2B channels = this.GetChannelRouter();
        channels.Initialize(configuration);
        if (!routedList.kqOp())
          channels.EYHe(routedList, router.UYh5());
        // For vAmy up to 20 the ratio is 0.5. Beyond that it is (vAmy - 20) / vAmy, at least 0.1:
        // 22 gives 0.1, 25 gives 0.2, and 100 gives 0.8.
        double rerouteRatio = graph.vAmy() <= 20 ? 0.5 : Math.Max(0.1, (graph.vAmy() - 20.0) / graph.vAmy());
        // With Pjkd set, up to two reroute rounds run, and each needs no abort and a positive
        // configuration.iYhj().
        if (!this.abortHandler.nYq9() && this.Pjkd() && configuration.iYhj() > 0L)
        {
          this.Reroute(this.SelectEdgesToReroute(routedList, routedEdges, rerouteRatio, router), router, configuration);
          if (!this.abortHandler.nYq9() && configuration.iYhj() > 0L)
            this.Reroute(this.SelectEdgesToReroute(routedList, routedEdges, rerouteRatio, router), router, configuration);
        }
        // The flagged octilinear edges are routed by jlNs through a provider under the string key.
        // That key is both its PjkK and registered on the graph, with the affected-edges scope,
        // half the node-to-edge distance and the remaining time.
        if (polylineEdges != null)
        {
          this.edgeInfos.b();
          jlNs polylineRouter = new jlNs(null);
          polylineRouter.ijkS(this.Ojky() * 0.5);
          polylineRouter.PjkK = "EdgeRouter.PolylineEdges";
          polylineRouter.RYh8(this.edgeInfos.fjbI());
          polylineRouter.tYhI(this.edgeInfos.GjMK());
          polylineRouter.Qjkg = Scope.RouteAffectedEdges;
          polylineRouter.VlN4 = this.edgeInfos.p();
          polylineRouter.BlNQ = this.Sjcu();
          QAab.a(this.edgeInfos, fixedEdges);
          graph.ujeh("EdgeRouter.PolylineEdges", polylineEdges);
          polylineRouter.ApplyLayout(graph);
          graph.Ijbk("EdgeRouter.PolylineEdges");
        }
        if (keepLabels)
          qALQ.a(configuration, labelData);
        // Paths of edges that MakeOrthogonal changed are put back only after routing, so those
        // changes are in effect just during the routing itself.
        bALm.RestoreStoredPaths(graph, originalPaths);
        YAXy.a(graph, this.edgeInfos);
        this.RepairPaths(graph);
        this.RunSubLayout(graph, keepLabels);
        QAab.a(graph, this.edgeInfos, fixedEdges);
        if (this.yALS)
        {
          if (labelProvider == null)
            graph.Ijbk(DlAc.flAd);
          else
            graph.ujeh(DlAc.flAd, labelProvider);
        }
        this.Ajkz(this.partition);
        this.pathSearch.rjb3();
        this.channelRouter.ajeM();
        this.edgeInfos.d();
      }
      finally
      {
        grouping.TjeK();
        graph.Ijbk(bALm.DALB);
      }
    }

    /// <summary>
    /// Only edges with a stored path are rewritten. All others keep whatever path they have.
    /// </summary>
    private static void RestoreStoredPaths(LqyC graph, XqXT paths)
    {
      for (fqJR fqJr = graph.Cjbp(); fqJr.vj5N(); fqJr.fj57())
      {
        Edge sjnK = fqJr.SjnK;
        qqOh path = (qqOh) paths.Get(sjnK);
        if (path != null)
          graph.HjaB(sjnK, path);
      }
    }

    /// <summary>
    /// Acts only on paths that fail the strict test f but pass the relaxed test e. The untouched
    /// path is copied into originalPaths before corners are inserted between nearly axis-parallel
    /// point pairs.
    /// </summary>
    private static void MakeOrthogonal(LqyC graph, Edge edge, XqXT originalPaths)
    {
      if (bALm.f(edge, graph) || !bALm.e(edge, graph))
        return;
      qqOh edge_path = graph.njav(edge);
      originalPaths.Set(edge, new qqOh((IEnumerable<object>) edge_path));
      for (HhGx cell = edge_path.kqOD; cell.ShGg() != null; cell = cell.ShGg())
      {
        fhpl first = (fhpl) cell.AhGX;
        fhpl second = (fhpl) cell.ShGg().AhGX;
        if (!bALm.IsAxisParallel(first, second) && bALm.IsNearlyAxisParallel(first, second))
        {
          fhpl corner = bALm.a(first, second);
          edge_path.oqO2(cell.ShGg(), corner);
        }
      }
      graph.HjaB(edge, edge_path);
    }

    /// <summary>
    /// The corner takes the coordinate with the smaller offset from first. (0,0) and (0.5,10) give
    /// (0,10), so the path runs 10 straight and then jogs 0.5.
    /// </summary>
    internal static fhpl a(fhpl first, fhpl second)
    {
      if (Math.Abs(first.X - second.X) < Math.Abs(first.Y - second.Y))
        return new fhpl(first.X, second.Y);
      return new fhpl(second.X, first.Y);
    }

    [NotNull]
    protected virtual IComparer<object> Bjcm([NotNull] LqyC graph, [NotNull] QlNU configuration)
    {
      return (IComparer<object>) new tAXX(graph, configuration);
    }

    protected virtual void ijiU([NotNull] LqyC g)
    {
      VlAI.a(g);
    }

    /// <summary>
    /// Edges are sorted into those given to chOO.xjbP and those slR2 may change. Afterwards, edges
    /// whose descriptor has Ej75 points are reverted when slR2 moved their path off any of those
    /// points.
    /// </summary>
    private void RepairPaths(LqyC graph)
    {
      chOO chOO = new chOO(graph);
      Phhn restoredEdges = new Phhn();
      XqXT previousPaths = uhOT.ahOd();
      IDataProvider iamr = graph.ijb7(LlQv.KlQe);
      for (fqJR fqJr1 = graph.Cjbp(); fqJr1.vj5N(); fqJr1.fj57())
      {
        Edge sjnK = fqJr1.SjnK;
        if (!this.edgeInfos.fjbI(sjnK))
        {
          chOO.xjbP(sjnK);
          continue;
        }
        mhpm mhpm = graph.hja6(sjnK);
        IList<object> points = this.edgeInfos.b(sjnK).Ej75;
        bool hasPoints = points != null && !mqf8.b<object>((ICollection<object>) points);
        // An edge for which gAy7 holds, with no Ej75 points and Khp2 of at most 3, is given to
        // xjbP without further checks.
        if (sjnK.gAy7() && !hasPoints && mhpm.Khp2() <= 3)
        {
          chOO.xjbP(sjnK);
          continue;
        }
        vAxE sourceBox = graph.QjaU(sjnK.Source);
        vAxE targetBox = graph.QjaU(sjnK.Target);
        bool fixedPorts = this.edgeInfos.b(sjnK).xj7F();
        // Clipping to a node box with VlAI.xlV0 happens only when the LlQv.KlQe provider exists,
        // gAy7 is false, the ports are not fixed, and that end's flag holds with its box SjbO the
        // other box.
        bool unrestricted = iamr == null || sjnK.gAy7();
        mhpm checkedPath;
        if (unrestricted | fixedPorts)
          checkedPath = mhpm;
        else if (iamr.GetBool(sjnK.Source) && sourceBox.SjbO(targetBox))
          checkedPath = VlAI.xlV0(mhpm, sourceBox, sourceBox);
        else if (iamr.GetBool(sjnK.Target) && targetBox.SjbO(sourceBox))
          checkedPath = VlAI.xlV0(mhpm, targetBox, targetBox);
        else
          checkedPath = mhpm;
        // The overshoot test uses the clipped path, while the alternating-segment test uses the
        // unclipped one.
        if (bALm.LeavesEndpointRange(checkedPath))
          chOO.xjbP(sjnK);
        else if (bALm.HasAlternatingSegments(mhpm))
          chOO.xjbP(sjnK);
        else if (hasPoints)
        {
          restoredEdges.Add((object) sjnK);
          previousPaths.Set(sjnK, graph.tja0(sjnK));
        }
      }
      new slR2().ApplyLayout(graph);
      // An Ej75 point that lies on no segment of the new path restores the path saved from tja0
      // and ends the check for that edge.
      for (fqJR edges = restoredEdges.thhs(); edges.vj5N(); edges.fj57())
      {
        Edge edge = edges.SjnK;
        IIterator pointIterator = mqf8.c<object>(this.Ljk0(edge).Ej75);
        while (pointIterator.HasNext())
        {
          fhpl point = (fhpl) pointIterator.Next();
          bool found = false;
          for (ohmq segments = graph.hja6(edge).ShpT(); segments.vj5N(); segments.fj57())
          {
            if (segments.xYv3.SjbO(point))
            {
              found = true;
              break;
            }
          }
          if (!found)
          {
            graph.hjaE(edge, (qqOh) previousPaths.Get(edge));
            break;
          }
        }
      }
      chOO.xY6i();
    }

    /// <summary>
    /// A ratio of 1 or more returns the same list object. Otherwise every graph edge gets an
    /// EdgeStats, and only edges passing c(edge, graph) give segments to the intersection pass.
    /// </summary>
    private Phhn SelectEdgesToReroute(Phhn edges, XqXT routedEdges, double ratio, DlNB router)
    {
      if (ratio >= 1.0)
        return edges;
      LqyC graph = router.XjNv().XjKM;
      Phhn selected = new Phhn();
      XqXT selectedSet = graph.Cjb0();
      XqXT statistics = graph.Cjb0();
      qqOh segmentItems = new qqOh();
      for (fqJR fqJr = graph.Cjbp(); fqJr.vj5N(); fqJr.fj57())
      {
        Edge edge = fqJr.SjnK;
        bALm.EdgeStats stats = new bALm.EdgeStats();
        stats.pointCount = graph.tja0(edge).Count;
        stats.minimumBendCount = this.GetMinimumBendCount(edge, router);
        statistics.Set(edge, stats);
        if (bALm.c(edge, graph))
        {
          for (ohmq segments = graph.hja6(edge).ShpT(); segments.vj5N(); segments.fj57())
            segmentItems.Add((object) new bALm.SegmentItem(edge, segments.xYv3));
        }
      }
      lAu0.MAu6(segmentItems, new bALm.IntersectionHandler(this, routedEdges, selectedSet, selected, statistics));
      edges.iqOg(new bALm.CrossingComparer(statistics));
      // At most 3 edges are chosen: ten edges at ratio 0.2 allow 2, and 30 at 0.8 allow min(3, 24)
      // = 3. Edges the IntersectionHandler picked count toward this limit.
      int maximum = Math.Min(3, gqw7.a(Math.Ceiling(edges.Count * ratio)));
      for (fqJR fqJr = edges.thhs(); fqJr.vj5N() && selected.Count < maximum; fqJr.fj57())
      {
        Edge edge = fqJr.SjnK;
        // The loop stops at the first edge scoring below 1, because CrossingComparer puts higher
        // scores first, so no later edge qualifies.
        if (((bALm.EdgeStats) statistics.Get(edge)).GetScore() < 1)
          break;
        if (!this.BelongsToGroup(edge) && !selectedSet.GetBool(edge))
        {
          selectedSet.SetBool(edge, true);
          selected.Add((object) edge);
        }
      }
      bALm.Shuffle((qqOh) selected);
      graph.Fjbv(selectedSet);
      graph.Fjbv(statistics);
      return selected;
    }

    /// <summary>
    /// Two segments share a group when they come from the same edge or when BjeZ returns the same
    /// value for both edges.
    /// </summary>
    private bool ShareGroup(bALm.SegmentItem first, bALm.SegmentItem second)
    {
      if ((object) first.qli1 == (object) second.qli1)
        return true;
      return this.edgeInfos.BjeZ(first.qli1) == this.edgeInfos.BjeZ(second.qli1);
    }

    private bool BelongsToGroup(Edge edge)
    {
      nAJd group = this.edgeInfos.i(edge);
      return group != null && !group.b();
    }

    /// <summary>
    /// Lower bound on bends over all pairs of source and target intervals. An end without
    /// candidates gets one interval per side spanning the whole box side. A fixed candidate
    /// collapses its interval to its own location. Any end with an interval yields a value from 0
    /// to 4.
    /// </summary>
    private int GetMinimumBendCount(Edge edge, DlNB router)
    {
      FAwc edgeInfo = router.XjNv().AjkV(edge);
      Lqf3 sourceIntervals = new Lqf3();
      Lqf3 sourceSides = new Lqf3();
      eAYX sourceBox = ((LqyC) (object) edge.Source.Graph).yj2l(edge.Source);
      IList<object> sourceCandidates = edgeInfo != null ? edgeInfo.a(true) : (IList<object>) null;
      if (sourceCandidates == null || sourceCandidates.Count == 0)
      {
        sourceIntervals.Add((object) this.CreateInterval(wlMu.YlM6.ElMv(hqSe.cqSx), sourceBox));
        sourceSides.Add((object) hqSe.cqSx);
        sourceIntervals.Add((object) this.CreateInterval(wlMu.YlM6.ElMv(hqSe.nqSg), sourceBox));
        sourceSides.Add((object) hqSe.nqSg);
        sourceIntervals.Add((object) this.CreateInterval(wlMu.YlM6.ElMv(hqSe.Right), sourceBox));
        sourceSides.Add((object) hqSe.Right);
        sourceIntervals.Add((object) this.CreateInterval(wlMu.YlM6.ElMv(hqSe.Left), sourceBox));
        sourceSides.Add((object) hqSe.Left);
      }
      else
      {
        IIterator candidates = mqf8.c<object>(sourceCandidates);
        while (candidates.HasNext())
        {
          LllN candidate = (LllN) candidates.Next();
          hqSe side = this.ToSide((int) candidate.WjI7());
          if (candidate.XjIk)
          {
            fhpl location = edgeInfo.a(candidate, true);
            double coordinate = side.Horizontal ? location.Y : location.X;
            sourceIntervals.Add((object) this.CreateInterval(wlMu.YlM6.IlMe(candidate), sourceBox, coordinate, coordinate));
          }
          else
            sourceIntervals.Add((object) this.CreateInterval(wlMu.YlM6.IlMe(candidate), sourceBox));
          sourceSides.Add((object) side);
        }
      }
      Lqf3 targetIntervals = new Lqf3();
      Lqf3 targetSides = new Lqf3();
      eAYX targetBox = ((LqyC) (object) edge.Target.Graph).yj2l(edge.Target);
      IList<object> targetCandidates = edgeInfo != null ? edgeInfo.a(false) : (IList<object>) null;
      if (targetCandidates == null || targetCandidates.Count == 0)
      {
        targetIntervals.Add((object) this.CreateInterval(wlMu.YlM6.OlMB(hqSe.cqSx), targetBox));
        targetSides.Add((object) hqSe.cqSx);
        targetIntervals.Add((object) this.CreateInterval(wlMu.YlM6.OlMB(hqSe.nqSg), targetBox));
        targetSides.Add((object) hqSe.nqSg);
        targetIntervals.Add((object) this.CreateInterval(wlMu.YlM6.OlMB(hqSe.Right), targetBox));
        targetSides.Add((object) hqSe.Right);
        targetIntervals.Add((object) this.CreateInterval(wlMu.YlM6.OlMB(hqSe.Left), targetBox));
        targetSides.Add((object) hqSe.Left);
      }
      else
      {
        IIterator candidates = mqf8.c<object>(targetCandidates);
        while (candidates.HasNext())
        {
          LllN candidate = (LllN) candidates.Next();
          hqSe side = this.ToSide((int) candidate.WjI7()).HqSk;
          if (candidate.XjIk)
          {
            fhpl location = edgeInfo.a(candidate, false);
            double coordinate = side.Horizontal ? location.Y : location.X;
            targetIntervals.Add((object) this.CreateInterval(wlMu.YlM6.OlMB(side), targetBox, coordinate, coordinate));
          }
          else
            targetIntervals.Add((object) this.CreateInterval(wlMu.YlM6.OlMB(side), targetBox));
          targetSides.Add((object) side);
        }
      }
      int minimum = int.MaxValue;
      int sourceIndex = 0;
      int sourceSideIndex = 0;
      while (sourceIndex < sourceIntervals.get_Count() && sourceSideIndex < sourceSides.get_Count())
      {
        QlMh sourceInterval = (QlMh) sourceIntervals.get_Item(sourceIndex++);
        hqSe sourceSide = (hqSe) sourceSides.get_Item(sourceSideIndex++);
        int targetIndex = 0;
        int targetSideIndex = 0;
        while (targetIndex < targetIntervals.get_Count() && targetSideIndex < targetSides.get_Count())
        {
          QlMh targetInterval = (QlMh) targetIntervals.get_Item(targetIndex++);
          hqSe targetSide = (hqSe) targetSides.get_Item(targetSideIndex++);
          int bends = this.GetBendCount(sourceInterval, sourceSide, targetInterval, targetSide);
          minimum = Math.Min(minimum, bends);
        }
      }
      return minimum;
    }

    /// <summary>
    /// Only 1, 4 and 8 have their own sides. Every other value, including 2 and 255, maps to nqSg.
    /// </summary>
    private hqSe ToSide(int direction)
    {
      switch (direction)
      {
        case 1:
          return hqSe.cqSx;
        case 4:
          return hqSe.Right;
        case 8:
          return hqSe.Left;
        default:
          return hqSe.nqSg;
      }
    }

    /// <summary>
    /// QlMi and JlMM span the box in Y, and all other sides in X. With X=10, Y=20, Aj2A=30,
    /// Vj2V=40, QlMi spans 20 to 60.
    /// </summary>
    private QlMh CreateInterval(wlMu.YlM6 side, eAYX box)
    {
      bool vertical = (object) side == (object) wlMu.YlM6.QlMi || (object) side == (object) wlMu.YlM6.JlMM;
      double start = vertical ? box.Y : box.X;
      double end = vertical ? box.Y + box.Vj2V : box.X + box.Aj2A;
      return this.CreateInterval(side, box, start, end);
    }

    /// <summary>
    /// position is the box edge the interval lies on. In the example above, QlMi gives 10, JlMM 40,
    /// TlM2 20, and any other side 60.
    /// </summary>
    private QlMh CreateInterval(wlMu.YlM6 side, eAYX box, double start, double end)
    {
      bool vertical = (object) side == (object) wlMu.YlM6.QlMi || (object) side == (object) wlMu.YlM6.JlMM;
      double position;
      if ((object) side == (object) wlMu.YlM6.QlMi)
        position = box.X;
      else if ((object) side == (object) wlMu.YlM6.JlMM)
        position = box.X + box.Aj2A;
      else if ((object) side == (object) wlMu.YlM6.TlM2)
        position = box.Y;
      else
        position = box.Y + box.Vj2V;
      return new QlMh(start, end, position, vertical);
    }

    /// <summary>
    /// When CYV2 matches, the result is 0, 2 or 4. It depends on whether each side's direction
    /// points toward the other's NjDB, on vjxN overlap and on jYl9. When CYV2 differs, the result
    /// is 3 if either end fails its BYlO or fYlu test, otherwise 1.
    /// </summary>
    private int GetBendCount(QlMh source, hqSe sourceSide, QlMh target, hqSe targetSide)
    {
      bool sourceIncreasing = (object) sourceSide == (object) hqSe.Right || (object) sourceSide == (object) hqSe.nqSg;
      bool targetIncreasing = (object) targetSide == (object) hqSe.Right || (object) targetSide == (object) hqSe.nqSg;
      if (source.CYV2 == target.CYV2)
      {
        bool sourceFacesTarget = sourceIncreasing && source.NjDB < target.NjDB || !sourceIncreasing && source.NjDB > target.NjDB;
        bool targetFacesSource = targetIncreasing && source.NjDB > target.NjDB || !targetIncreasing && source.NjDB < target.NjDB;
        if (sourceFacesTarget)
        {
          if (!source.vjxN(target, 0.0))
            return 2;
          if (!targetFacesSource)
            return 0;
          return source.jYl9(target) ? 4 : 2;
        }
        if (targetFacesSource || target.jYl9(source))
          return 4;
        return 2;
      }
      bool sourceBehind = sourceIncreasing && source.NjDB < target.BYlO() || !sourceIncreasing && source.NjDB > target.fYlu();
      bool targetBehind = targetIncreasing && source.fYlu() > target.NjDB || !targetIncreasing && source.BYlO() < target.NjDB;
      if (sourceBehind | targetBehind)
        return 3;
      return 1;
    }

    /// <summary>
    /// Items are copied out through CqOc, shuffled by a new hqDO seeded with the constant 42 on
    /// every call, and written back into the same list.
    /// </summary>
    private static void Shuffle(qqOh list)
    {
      hqDO random = new hqDO(42L);
      object[] items = list.CqOc();
      random.a(items);
      list.Clear();
      for (int index = 0; index < items.Length; ++index)
        list.Add(items[index]);
    }

    /// <summary>
    /// The path from router.wYhY.oYly is applied to both ends of the edge's FAwc.
    /// </summary>
    private void ResetEdge(Edge edge, DlNB router)
    {
      zaldaNia.Layout.Router.Polyline.Path path = router.wYhY.oYly(edge);
      FAwc edgeInfo = router.XjNv().AjkV(edge);
      edgeInfo.b(path, true);
      edgeInfo.b(path, false);
    }

    /// <summary>
    /// Router flag oYhC is held true for the whole reroute and reset at the end. Groups are built
    /// with includeAll, because the edges were already chosen by SelectEdgesToReroute.
    /// </summary>
    private void Reroute(Phhn edges, DlNB router, QlNU configuration)
    {
      LqyC graph = configuration.XjKM;
      NlNJ previousResult = router.UYh5();
      router.oYhC(true);
      CAMh registeredInfos = (CAMh) (object) graph.ijb7(bALm.DALB);
      for (fqJR fqJr = graph.Cjbp(); fqJr.vj5N(); fqJr.fj57())
      {
        Edge edge = fqJr.SjnK;
        if (previousResult.hja6(edge) != null)
          previousResult.wYhr(edge).tYqL();
      }
      Phhn reroutedEdges = new Phhn();
      IIterator groups = mqf8.c<object>(this.CreateEdgeGroups(edges.thhs(), this.edgeInfos, true));
      while (groups.HasNext())
      {
        Phhn group = (Phhn) groups.Next();
        CAMh previousInfos = uhOT.ehOg();
        // The edge's registered entries are stashed and removed from DALB, and each gets c()
        // before the group is routed again.
        for (fqJR fqJr = group.thhs(); fqJr.vj5N(); fqJr.fj57())
        {
          Edge edge = fqJr.SjnK;
          aACe key = router.pYqn(edge);
          this.ResetEdge(edge, router);
          router.wYhY.eYlZ(router, edge, null);
          Lqf3 infos = (Lqf3) registeredInfos.Get(key);
          previousInfos.Set(key, infos);
          registeredInfos.Set(key, null);
          for (int index = 0; index < infos.get_Count(); ++index)
            ((MAXY.LAXM) infos.get_Item(index)).c();
        }
        router.zYh3(group);
        this.ljcT().MYlQ(router);
        bool failed = false;
        // A group succeeds only if every edge has a new registration under its key. Otherwise the
        // stashed entries are put back and each gets a(), which keeps the previous routes.
        for (fqJR fqJr = group.thhs(); fqJr.vj5N(); fqJr.fj57())
        {
          aACe key = router.pYqn(fqJr.SjnK);
          if (registeredInfos.Get(key) == null)
          {
            failed = true;
            break;
          }
        }
        if (!failed)
        {
          reroutedEdges.WqOY(group);
        }
        else
        {
          for (fqJR fqJr = group.thhs(); fqJr.vj5N(); fqJr.fj57())
          {
            aACe key = router.pYqn(fqJr.SjnK);
            Lqf3 infos = (Lqf3) previousInfos.Get(key);
            registeredInfos.Set(key, infos);
            for (int index = 0; index < infos.get_Count(); ++index)
              ((MAXY.LAXM) infos.get_Item(index)).a();
          }
        }
      }
      // Only groups that succeeded go through channel routing again, against the router result
      // taken before rerouting.
      if (!reroutedEdges.kqOp())
        this.GetChannelRouter().EYHe(reroutedEdges, previousResult);
      router.oYhC(false);
    }

    /// <summary>
    /// Null after ApplyLayout unless Wjc0 kept the routing objects.
    /// </summary>
    [CanBeNull]
    public virtual Plic ijcp
    {
      get
      {
        return this.partition;
      }
    }

    internal virtual void cjcU(Plic partition)
    {
      this.partition = partition;
    }

    private Cl2s GetDecomposition()
    {
      if (this.decomposition == null)
        this.decomposition = this.hjcG();
      return this.decomposition;
    }

    internal virtual void ljcF(eAsJ infos)
    {
      this.edgeInfos = infos;
    }

    internal virtual eAsJ Hjkq()
    {
      return this.edgeInfos;
    }

    internal virtual vlMK ljcT()
    {
      if (this.pathSearch == null)
        this.pathSearch = this.WjcV();
      return this.pathSearch;
    }

    internal virtual void Wjc0()
    {
      this.keepRoutingObjects = true;
    }

    private hl2B GetChannelRouter()
    {
      if (this.channelRouter == null)
        this.channelRouter = this.qjcR();
      return this.channelRouter;
    }

    private static void OnStart(long time)
    {
    }

    /// <summary>
    /// Orders edges by how many of their two end nodes satisfy infos.b, compared through aA0I.a.
    /// The count is 0, 1 or 2.
    /// </summary>
    private sealed class GroupEdgeComparer : IComparer<object>
    {
      private readonly eAsJ edgeInfos;

      public GroupEdgeComparer(eAsJ edgeInfos)
      {
        this.edgeInfos = edgeInfos;
      }

      public int Compare(object first, object second)
      {
        Edge firstEdge = (Edge) first;
        Edge secondEdge = (Edge) second;
        return aA0I.a(this.CountGroupEnds(firstEdge, this.edgeInfos), this.CountGroupEnds(secondEdge, this.edgeInfos));
      }

      internal int CountGroupEnds(Edge edge, eAsJ infos)
      {
        int num = 0;
        if (infos.b(edge.Source))
          ++num;
        if (infos.b(edge.Target))
          ++num;
        return num;
      }
    }

    /// <summary>
    /// GetCount counts the edges gathered from all added parts, not the parts. RouteBusComponents
    /// treats a group with one edge as a single-edge group.
    /// </summary>
    private class EdgeGroup
    {
      private Lqf3 parts;
      private Phhn edges;

      internal EdgeGroup()
      {
        this.parts = new Lqf3();
        this.edges = new Phhn();
      }

      internal virtual Phhn GetEdges()
      {
        return this.edges;
      }

      internal virtual int GetCount()
      {
        return this.edges.Count;
      }

      internal virtual void AddPart(PAWL pawl)
      {
        this.parts.Add((object) pawl);
        this.edges.LqOu(pawl.e().QApv());
      }

      internal virtual void MarkEdges(bool value, eAsJ infos)
      {
        fqJR fqJr = this.edges.thhs();
        while (fqJr.vj5N())
        {
          infos.e(fqJr.SjnK, value);
          fqJr.fj57();
        }
      }

      internal virtual void MarkParts(bool value)
      {
        IIterator IIterator = this.parts.ri();
        while (IIterator.HasNext())
          ((PAWL) IIterator.Next()).a(value);
      }
    }

    /// <summary>
    /// Delegates to Ljk0, so while routing it serves the per-run descriptors from edgeInfos.
    /// </summary>
    private sealed class DescriptorProvider : DataProviderBase
    {
      private readonly bALm router;

      public DescriptorProvider(bALm router)
      {
        this.router = router;
      }

      public override object Get(object item)
      {
        return (object) this.router.Ljk0((Edge) item);
      }
    }

    private sealed class EdgeFilterProvider : DataProviderBase
    {
      private readonly eAsJ edgeInfos;
      private readonly bool includeLabels;
      private readonly LqyC graph;
      private readonly bALm router;

      public EdgeFilterProvider(bALm router, eAsJ edgeInfos, bool includeLabels, LqyC graph)
      {
        this.router = router;
        this.edgeInfos = edgeInfos;
        this.includeLabels = includeLabels;
        this.graph = graph;
      }

      /// <summary>
      /// Edges for which fjbI fails, and edges whose graph descriptor lists Ej75 points, always
      /// give true. Other edges give true only when includeLabels is set and tj2G returns labels.
      /// </summary>
      public override bool GetBool(object item)
      {
        Edge edge = (Edge) item;
        if (!this.edgeInfos.fjbI(edge))
          return true;
        IList<object> points = this.router.GetDescriptorFromGraph(edge).Ej75;
        if (points != null && !mqf8.b<object>((ICollection<object>) points))
          return true;
        if (!this.includeLabels)
          return false;
        PAYe[] labels = this.graph.tj2G(edge);
        return labels != null && labels.Length != 0;
      }
    }

    /// <summary>
    /// Called by lAu0.MAu6 for pairs of SegmentItem. It adds crossing counts to EdgeStats and may
    /// select edges for rerouting straight away.
    /// </summary>
    private sealed class IntersectionHandler : lAu0.wAuB
    {
      private readonly XqXT routedEdges;
      private readonly XqXT selectedSet;
      private readonly Phhn selected;
      private readonly XqXT statistics;
      private readonly bALm router;

      public IntersectionHandler(bALm router, XqXT routedEdges, XqXT selectedSet, Phhn selected, XqXT statistics)
      {
        this.router = router;
        this.routedEdges = routedEdges;
        this.selectedSet = selectedSet;
        this.selected = selected;
        this.statistics = statistics;
      }

      public void Ej2q(object first, object second)
      {
        bALm.SegmentItem item1 = (bALm.SegmentItem) first;
        bALm.SegmentItem item2 = (bALm.SegmentItem) second;
        // For segments of different groups that agree in b or c, item2 is tested against item1's
        // bounds widened by 1E-06 on every side. A zero-height box of 10 by 0 becomes 10.000002 by
        // 0.000002, which makes contact detectable.
        if (!this.router.ShareGroup(item1, item2) && (bALm.b(item1.TliO) == bALm.b(item2.TliO) || bALm.c(item1.TliO) == bALm.c(item2.TliO)))
        {
          vAxE bounds = item1.TliO.Oje4;
          vAxE enlarged = new vAxE(bounds.X - 1E-06, bounds.Y - 1E-06, bounds.Width + 2E-06, bounds.Height + 2E-06);
          if (item2.TliO.vjxN(enlarged))
          {
            // The first edge of the pair is preferred. The second is selected only when the first
            // is not routed or belongs to a group. Nothing is selected if either edge was already
            // selected.
            if (this.routedEdges.GetBool(item1.qli1) && !this.router.BelongsToGroup(item1.qli1))
            {
              if (!this.selectedSet.GetBool(item1.qli1) && !this.selectedSet.GetBool(item2.qli1))
                this.Select(item1.qli1);
            }
            else if (this.routedEdges.GetBool(item2.qli1) && !this.router.BelongsToGroup(item2.qli1) && !this.selectedSet.GetBool(item1.qli1) && !this.selectedSet.GetBool(item2.qli1))
              this.Select(item2.qli1);
          }
        }
        // With an intersection point from AA4F.NA4E, both edges of different groups gain a
        // crossing. Within one group only item1's edge gains one, and it may be selected.
        if (AA4F.NA4E(item1.TliO, item2.TliO) == null)
          return;
        if (!this.router.ShareGroup(item1, item2))
        {
          ((bALm.EdgeStats) this.statistics.Get(item1.qli1)).crossingCount++;
          ((bALm.EdgeStats) this.statistics.Get(item2.qli1)).crossingCount++;
          return;
        }
        ((bALm.EdgeStats) this.statistics.Get(item1.qli1)).crossingCount++;
        if (this.routedEdges.GetBool(item1.qli1) && !this.router.BelongsToGroup(item1.qli1) && !this.selectedSet.GetBool(item1.qli1))
          this.Select(item1.qli1);
      }

      private void Select(Edge edge)
      {
        this.selected.Add((object) edge);
        this.selectedSet.SetBool(edge, true);
      }
    }

    private class CrossingComparer : IComparer<object>
    {
      private IDataProvider statistics;

      internal CrossingComparer(IDataProvider statistics)
      {
        this.statistics = statistics;
      }

      /// <summary>
      /// Higher scores sort first: a score of 7 comes before a score of 3.
      /// </summary>
      public virtual int Compare(object first, object second)
      {
        int num1 = ((bALm.EdgeStats) this.statistics.Get(first)).GetScore();
        int num2 = ((bALm.EdgeStats) this.statistics.Get(second)).GetScore();
        if (num1 < num2)
          return 1;
        return num1 <= num2 ? 0 : -1;
      }
    }

    private class EdgeStats
    {
      internal int pointCount;
      internal int minimumBendCount;
      internal int crossingCount;
      private int extraCost;

      /// <summary>
      /// Score is pointCount minus minimumBendCount plus crossingCount plus 8 times extraCost. Six
      /// points, one minimum bend and two crossings give 7.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      public virtual int GetScore()
      {
        return this.pointCount - this.minimumBendCount + this.crossingCount + 8 * this.extraCost;
      }
    }

    private class SegmentItem : pAuO
    {
      internal readonly AA4F TliO;
      internal readonly Edge qli1;

      internal SegmentItem(Edge edge, AA4F segment)
      {
        this.qli1 = edge;
        this.TliO = segment;
      }

      /// <summary>
      /// Exposes the segment's Oje4 bounds to lAu0.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      public virtual vAxE sjev()
      {
        return this.TliO.Oje4;
      }
    }

    private class CombinedProvider : DataProviderBase
    {
      private readonly CAMh first;
      private readonly IDataProvider second;

      public CombinedProvider(CAMh first, IDataProvider second)
      {
        this.first = first;
        this.second = second;
      }

      /// <summary>
      /// An OR of the two sources. A null second provider leaves only the first.
      /// </summary>
      public override bool GetBool(object item)
      {
        if (this.first.GetBool(item))
          return true;
        if (this.second != null)
          return this.second.GetBool(item);
        return false;
      }
    }

    private class CoreLayout : jAYF
    {
      private IDataProvider previousProvider;
      private bool restoreProvider;
      private readonly bALm router;

      internal CoreLayout(bALm router)
      {
        this.router = router;
      }

      /// <summary>
      /// Runs gjcY, then in the finally puts back the previous DlAg provider or removes the key,
      /// but only after SetPreviousProvider was called.
      /// </summary>
      public virtual void ApplyLayout(LqyC g)
      {
        try
        {
          this.router.gjcY(g);
        }
        finally
        {
          if (this.restoreProvider)
          {
            if (this.previousProvider == null)
              g.Ijbk(DlAc.DlAg);
            else
              g.ujeh(DlAc.DlAg, this.previousProvider);
          }
        }
      }

      internal virtual void SetPreviousProvider(IDataProvider provider)
      {
        this.previousProvider = provider;
        this.restoreProvider = true;
      }
    }
  }
}
