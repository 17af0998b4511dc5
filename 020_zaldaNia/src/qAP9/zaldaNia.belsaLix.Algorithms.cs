/*
 * Shortens routed edge paths and supplies the segment geometry and edge costs used around routing.
 * SelfCrossingRemovalStage first runs the wrapped layouter, if one is set, and then edits each
 * edge path that is not ignored. For each edge it trims the path at the source and target boxes
 * and turns what is left into numbered AA4F segments. lAu0.MAu6 hands pairs of those segments to
 * CrossingCollector, which uses AA4F.NA4E to find where they meet, and the stage then cuts out the
 * loop between the two segments. This repeats while a pass saw more than one crossing. Orthogonal
 * edges then get a second, local pass over groups of four points.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace qAP9
{
  /// <summary>
  /// Edge predicate whose result depends on a scope code fixed at construction; a null filter
  /// accepts everything.
  /// </summary>
  internal class OriginalScopeEdgeFilter : DataProviderBase
  {
    private readonly sbyte scope;
    private readonly IDataProvider nodeFilter;
    private readonly IDataProvider edgeFilter;

    /// <summary>
    /// Scope 0 accepts every edge. Scope 4 accepts an edge if either end node passes the node
    /// filter. Scope 1 defers to the edge filter. Any other code throws.
    /// </summary>
    public override bool GetBool(object item)
    {
      if (this.scope == 0)
        return true;
      if (this.scope == 4)
      {
        zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) item;
        // Source is tested first; the target is consulted only when the source is rejected.
        if (this.nodeFilter == null || this.nodeFilter.GetBool(edge.Source))
          return true;
        return this.nodeFilter.GetBool(edge.Target);
      }
      if (this.scope == 1)
      {
        if (this.edgeFilter == null)
          return true;
        return this.edgeFilter.GetBool(item);
      }
      throw new InvalidOperationException("Unknown original router scope: " + this.scope.ToString());
    }

    internal OriginalScopeEdgeFilter(sbyte scope, IDataProvider nodeFilter, IDataProvider edgeFilter)
    {
      this.scope = scope;
      this.nodeFilter = nodeFilter;
      this.edgeFilter = edgeFilter;
    }
  }

  internal class SelfCrossingRemovalStage : nAvr
  {
    /// <summary>
    /// Key for a data provider giving a qAKz per edge; its ljNy/ajN4 values extend how far the
    /// first and last segments are shortened before crossings are looked for.
    /// </summary>
    public static readonly phhg<qAKz> UA4u = new phhg<qAKz>(typeof (SelfCrossingRemovalStage), "SelfCrossingRemovalStage", "LayoutDescriptorDpKey");
    /// <summary>
    /// Key for a boolean data provider; edges it reports true for are left untouched.
    /// </summary>
    public static readonly phhg<bool> WA43 = new phhg<bool>(typeof (SelfCrossingRemovalStage), "SelfCrossingRemovalStage", "IgnoredEdgesDpKey");

    private readonly eAsJ edgeInfoProvider;

    internal SelfCrossingRemovalStage(eAsJ edgeInfoProvider) : base(null)
    {
      this.edgeInfoProvider = edgeInfoProvider;
    }

    /// <summary>
    /// The wrapped layouter runs first, so this stage edits the paths it produced.
    /// </summary>
    public override void ApplyLayout(LqyC graph)
    {
      if (this.fjMc != null)
        this.fjMc.ApplyLayout(graph);
      IDataProvider ignoredEdges = graph.ijb7(SelfCrossingRemovalStage.WA43);
      fqJR cursor = graph.Cjbp();
      while (cursor.vj5N())
      {
        zaldaNia.Algorithms.Edge edge = cursor.SjnK;
        if (ignoredEdges == null || !ignoredEdges.GetBool(edge))
        {
          // Each call removes at most one loop; it returns true when more than one crossing was
          // seen, so the edge is processed again until a pass finds at most one.
          while (this.RemoveSelfCrossing(edge, graph))
          {
          }
          // Only edges whose style is orthogonal get the four-point pass after the loops are gone.
          if (this.edgeInfoProvider.b(edge).Wj7h() == EdgeRouteStyle.Orthogonal)
            this.RemoveSegmentCrossing(edge, graph);
        }
        cursor.fj57();
      }
    }

    /// <summary>
    /// Slides a four-point window over the path. One of its two outer segments must be accepted by
    /// bALm.c and the other by bALm.b, and they must cross strictly inside both ranges. Example:
    /// points (5,-5),(5,5),(0,0),(10,0) meet at (5,0), and the path becomes (5,-5),(5,0),(10,0).
    /// Only the first such window is rewritten.
    /// </summary>
    private void RemoveSegmentCrossing(zaldaNia.Algorithms.Edge edge, LqyC graph)
    {
      fhpl[] points = graph.hja6(edge).Fhp9();
      for (int index = 0; index <= points.Length - 4; index++)
      {
        AA4F first = new AA4F(points[index], points[index + 1]);
        AA4F second = new AA4F(points[index + 2], points[index + 3]);
        // The segment chosen by bALm.c supplies a y-range and a single x read from its first
        // point; the one chosen by bALm.b supplies an x-range and a y. A window with no such pair
        // is skipped.
        AA4F vertical = bALm.c(first) ? first : (bALm.c(second) ? second : null);
        AA4F horizontal = bALm.b(first) ? first : (bALm.b(second) ? second : null);
        if (vertical == null || horizontal == null)
          continue;
        double minY = Math.Min(vertical.mjxT.LhpO, vertical.djx6.LhpO);
        double maxY = Math.Max(vertical.mjxT.LhpO, vertical.djx6.LhpO);
        double x = vertical.mjxT.rhp3;
        double minX = Math.Min(horizontal.mjxT.rhp3, horizontal.djx6.rhp3);
        double maxX = Math.Max(horizontal.mjxT.rhp3, horizontal.djx6.rhp3);
        double y = horizontal.mjxT.LhpO;
        // Strict comparisons mean a meeting exactly at an endpoint is not treated as a crossing.
        if (minY < y && maxY > y && minX < x && maxX > x)
        {
          // The new path keeps points up to index, adds the crossing in place of points index+1
          // and index+2, then continues from index+3.
          qqOh path = new qqOh();
          for (int i = 0; i <= index; i++)
            path.Add(points[i]);
          fhpl crossing = new fhpl(x, y);
          path.Add(crossing);
          for (int i = index + 3; i < points.Length; i++)
            path.Add(points[i]);
          graph.HjaB(edge, path);
          return;
        }
      }
    }

    /// <summary>
    /// Finds one crossing between segments of the edge path that are not consecutive and removes
    /// the loop between them. It returns collector.MultipleCrossings, so the caller keeps looping
    /// only while a pass saw two or more crossings. Paths with fewer than five points are left as
    /// they are.
    /// </summary>
    private bool RemoveSelfCrossing(zaldaNia.Algorithms.Edge edge, LqyC graph)
    {
      object[] points = graph.njav(edge).CqOc();
      if (points.Length < 5)
        return false;
      int first = 0;
      int last = points.Length - 1;
      fhpl sourceExit = null;
      fhpl targetEntry = null;
      fhpl lastInside = null;
      vAxE sourceBox = graph.QjaU(edge.Source);
      fhpl sourceTopLeft = sourceBox.Location;
      fhpl sourceTopRight = new fhpl(sourceBox.X + sourceBox.Width, sourceBox.Y);
      fhpl sourceBottomLeft = new fhpl(sourceBox.X, sourceBox.Y + sourceBox.Height);
      fhpl sourceBottomRight = new fhpl(sourceBox.X + sourceBox.Width, sourceBox.Y + sourceBox.Height);
      // Skips the leading points that lie strictly inside the source box. At the first point
      // outside, it records where the path leaves the box, but only if that exit is more than
      // 1E-06 away from the point.
      while (first < points.Length)
      {
        fhpl point = (fhpl) points[first];
        if (SelfCrossingRemovalStage.IsInside(sourceBox, point.X, point.Y))
        {
          lastInside = point;
          first++;
          continue;
        }
        // If the very first point is already outside, lastInside is still null and no exit point
        // is made.
        fhpl exit = this.FindBorderCrossing(lastInside, point, sourceTopLeft, sourceTopRight, sourceBottomLeft, sourceBottomRight);
        if (exit != null && point.XhpR(exit) > 1E-06)
          sourceExit = exit;
        break;
      }
      vAxE targetBox = graph.QjaU(edge.Target);
      fhpl targetTopLeft = targetBox.Location;
      fhpl targetTopRight = new fhpl(targetBox.X + targetBox.Width, targetBox.Y);
      fhpl targetBottomLeft = new fhpl(targetBox.X, targetBox.Y + targetBox.Height);
      fhpl targetBottomRight = new fhpl(targetBox.X + targetBox.Width, targetBox.Y + targetBox.Height);
      lastInside = null;
      // Same scan backwards over the target box; stopping at first keeps the two scans from
      // overlapping.
      while (last >= first)
      {
        fhpl point = (fhpl) points[last];
        if (SelfCrossingRemovalStage.IsInside(targetBox, point.X, point.Y))
        {
          lastInside = point;
          last--;
          continue;
        }
        fhpl entry = this.FindBorderCrossing(lastInside, point, targetTopLeft, targetTopRight, targetBottomLeft, targetBottomRight);
        if (entry != null && point.XhpR(entry) > 1E-06)
          targetEntry = entry;
        break;
      }
      // Trimmed path: optional exit point, the points between the two boxes, optional entry point.
      qqOh trimmed = new qqOh();
      if (sourceExit != null)
        trimmed.Add(sourceExit);
      for (int i = first; i <= last; i++)
        trimmed.Add(points[i]);
      if (targetEntry != null)
        trimmed.Add(targetEntry);
      mhpm path = new mhpm((IList<object>) trimmed);
      // EhpF() minus one is used as the segment count; segments are numbered from 1, so segment k
      // runs from point k-1 to point k.
      int segmentCount = path.EhpF() - 1;
      // Paths under four segments are not searched.
      if (segmentCount < 4)
        return false;
      IDataProvider descriptors = graph.ijb7(SelfCrossingRemovalStage.UA4u);
      qAKz descriptor = descriptors != null ? (qAKz) descriptors.Get(edge) : null;
      qqOh segments = new qqOh();
      int index = 1;
      ohmq segmentCursor = path.ShpT();
      while (segmentCursor.vj5N())
      {
        AA4F segment = segmentCursor.xYv3;
        // First segment: the offset is the descriptor value plus one source inset chosen by the
        // sign of dx, then of dy. If the offset reaches the segment length, the segment is left
        // out of the search, but numbering still advances.
        if (index == 1 && descriptor != null)
        {
          double offset = descriptor.ljNy();
          Wlql sourceInsets = Wlql.xlqR(graph, edge.Source);
          if (segment.zjxd() > 1E-06)
            offset += sourceInsets.ilqO;
          else if (segment.zjxd() < -1E-06)
            offset += sourceInsets.plqu;
          else if (segment.Wjxg() > 1E-06)
            offset += sourceInsets.Mlq3;
          else
            offset += sourceInsets.ilqY;
          if (offset < segment.bjxM())
          {
            // A nonzero offset moves the start by the direction vector after tYvc and
            // EjfS(offset); a zero offset keeps the segment unchanged.
            if (offset != 0.0)
            {
              nhpx direction = segment.Bjx7();
              direction.tYvc();
              direction.EjfS(offset);
              fhpl start = nhpx.Add(segment.mjxT, direction);
              segments.Add(new IndexedSegment(start, segment.djx6, index));
            }
            else
              segments.Add(new IndexedSegment(segment, index));
          }
        }
        else if (index == segmentCount && descriptor != null)
        {
          // Last segment: same rule using ajN4 and the target insets, with each inset taken for
          // the opposite sign of the one used at the source side.
          double offset = descriptor.ajN4();
          Wlql targetInsets = Wlql.xlqR(graph, edge.Target);
          if (segment.zjxd() > 1E-06)
            offset += targetInsets.plqu;
          else if (segment.zjxd() < -1E-06)
            offset += targetInsets.ilqO;
          else if (segment.Wjxg() > 1E-06)
            offset += targetInsets.ilqY;
          else
            offset += targetInsets.Mlq3;
          if (offset < segment.bjxM())
          {
            if (offset != 0.0)
            {
              // The vector is built with the endpoints in the reverse order of Bjx7, and it is
              // added to the end point rather than the start.
              nhpx direction = new nhpx(segment.mjxT, segment.djx6);
              direction.tYvc();
              direction.EjfS(offset);
              fhpl end = nhpx.Add(segment.djx6, direction);
              segments.Add(new IndexedSegment(segment.mjxT, end, index));
            }
            else
              segments.Add(new IndexedSegment(segment, index));
          }
        }
        else
          segments.Add(new IndexedSegment(segment, index));
        // Incremented for every segment, including skipped ones, so numbers always match path
        // positions.
        index++;
        segmentCursor.fj57();
      }
      CrossingCollector collector = new CrossingCollector();
      lAu0.MAu6(segments, collector);
      SegmentCrossing crossing = collector.Crossing;
      // With no crossing the flag was never set, so this returns false.
      if (crossing == null)
        return collector.MultipleCrossings;
      fhpl[] pathPoints = path.Fhp9();
      qqOh result = new qqOh();
      // Points inside the source box that were trimmed off are restored unchanged.
      for (int i = 0; i < first; i++)
        result.Add(points[i]);
      // Keeps path points before segment MinIndex. Example: a crossing between segments 2 and 5
      // keeps points 0 and 1, adds the crossing, and resumes at point 5, dropping points 2 to 4. A
      // first point equal to the synthetic exit is dropped again.
      for (int i = 0; i < crossing.MinIndex(); i++)
      {
        if (i != 0 || sourceExit == null || !sourceExit.Equals(pathPoints[i]))
          result.Add(pathPoints[i]);
      }
      result.Add(crossing.Point);
      // From MaxIndex on, the path is kept, except a final point equal to the synthetic entry.
      for (int i = crossing.MaxIndex(); i < pathPoints.Length; i++)
      {
        if (i != pathPoints.Length - 1 || targetEntry == null || !targetEntry.Equals(pathPoints[i]))
          result.Add(pathPoints[i]);
      }
      // Points trimmed inside the target box are restored.
      for (int i = last + 1; i < points.Length; i++)
        result.Add(points[i]);
      graph.HjaB(edge, result);
      return collector.MultipleCrossings;
    }

    /// <summary>
    /// Strict inequalities: a point on the border counts as outside.
    /// </summary>
    private static bool IsInside(vAxE box, double x, double y)
    {
      return x > box.X && x - box.X < box.Width && y > box.Y && y - box.Y < box.Height;
    }

    /// <summary>
    /// Tries the top, right, bottom and left sides in that order and returns the first hit, or null
    /// if either point is missing.
    /// </summary>
    private fhpl FindBorderCrossing(fhpl inside, fhpl outside, fhpl topLeft, fhpl topRight, fhpl bottomLeft, fhpl bottomRight)
    {
      if (inside == null || outside == null)
        return null;
      fhpl crossing = SelfCrossingRemovalStage.Intersect(inside, outside, topLeft, topRight);
      if (crossing == null)
        crossing = SelfCrossingRemovalStage.Intersect(inside, outside, topRight, bottomRight);
      if (crossing == null)
        crossing = SelfCrossingRemovalStage.Intersect(inside, outside, bottomRight, bottomLeft);
      if (crossing == null)
        crossing = SelfCrossingRemovalStage.Intersect(inside, outside, bottomLeft, topLeft);
      return crossing;
    }

    private static fhpl Intersect(fhpl start1, fhpl end1, fhpl start2, fhpl end2)
    {
      return AA4F.NA4E(new AA4F(start1, end1), new AA4F(start2, end2));
    }

    /// <summary>
    /// Segment tagged with its 1-based position in the trimmed path, so a crossing can be mapped
    /// back to points.
    /// </summary>
    private class IndexedSegment : AA4F
    {
      internal readonly int SegmentIndex;

      internal IndexedSegment(fhpl start, fhpl end, int segmentIndex) : base(start, end)
      {
        this.SegmentIndex = segmentIndex;
      }

      internal IndexedSegment(AA4F segment, int segmentIndex) : this(segment.mjxT, segment.djx6, segmentIndex)
      {
      }
    }

    /// <summary>
    /// Callback for lAu0.MAu6. Among all pairs that really intersect, it keeps the one farthest
    /// apart in index, which cuts the largest loop.
    /// </summary>
    private class CrossingCollector : lAu0.wAuB
    {
      internal SelfCrossingRemovalStage.SegmentCrossing Crossing;
      internal bool MultipleCrossings;

      public virtual void Ej2q(object first, object second)
      {
        SelfCrossingRemovalStage.IndexedSegment segment1 = (SelfCrossingRemovalStage.IndexedSegment) first;
        SelfCrossingRemovalStage.IndexedSegment segment2 = (SelfCrossingRemovalStage.IndexedSegment) second;
        fhpl point = AA4F.NA4E(segment1, segment2);
        if (point == null)
          return;
        int distance = Math.Abs(segment2.SegmentIndex - segment1.SegmentIndex);
        // Set on the second real intersection and later ones, whichever pair is kept.
        if (this.Crossing != null)
          this.MultipleCrossings = true;
        if (this.Crossing == null || distance > this.Crossing.IndexDistance)
          this.Crossing = new SelfCrossingRemovalStage.SegmentCrossing(segment1, segment2, point, distance);
      }

      internal CrossingCollector()
      {
        this.Crossing = null;
        this.MultipleCrossings = false;
      }
    }

    /// <summary>
    /// Crossing point of two indexed segments plus their index distance, used to pick the widest
    /// loop.
    /// </summary>
    private class SegmentCrossing
    {
      internal readonly SelfCrossingRemovalStage.IndexedSegment First;
      internal readonly SelfCrossingRemovalStage.IndexedSegment Second;
      internal readonly fhpl Point;
      internal readonly int IndexDistance;

      [SpecialName]
      public virtual int MinIndex()
      {
        return Math.Min(this.First.SegmentIndex, this.Second.SegmentIndex);
      }

      [SpecialName]
      public virtual int MaxIndex()
      {
        return Math.Max(this.First.SegmentIndex, this.Second.SegmentIndex);
      }

      internal SegmentCrossing(SelfCrossingRemovalStage.IndexedSegment first, SelfCrossingRemovalStage.IndexedSegment second, fhpl point, int indexDistance)
      {
        this.First = first;
        this.Second = second;
        this.Point = point;
        this.IndexDistance = indexDistance;
      }
    }
  }

  /// <summary>
  /// Line segment with slope and intercept computed once at construction; source and target are
  /// only set there, so the cached bounds stay valid.
  /// </summary>
  public class AA4F : pAuO
  {
    /// <summary>
    /// Tolerance for the axis tests and for the open-range tests EjxB and CjxE.
    /// </summary>
    private static double Epsilon = 1E-08;
    private fhpl source;
    private fhpl target;
    private double slope;
    private double intercept;
    private vAxE bounds;

    /// <summary>
    /// True when both x values differ by less than Epsilon.
    /// </summary>
    [SpecialName]
    public virtual bool njx9()
    {
      return AA4F.TA4T(this.mjxT, this.djx6);
    }

    public static bool TA4T([NotNull] fhpl p1, [NotNull] fhpl p2)
    {
      return Math.Abs(p1.rhp3 - p2.rhp3) < AA4F.Epsilon;
    }

    [SpecialName]
    public virtual bool KjxF()
    {
      return AA4F.RA40(this.mjxT, this.djx6);
    }

    public static bool RA40([NotNull] fhpl p1, [NotNull] fhpl p2)
    {
      return Math.Abs(p1.LhpO - p2.LhpO) < AA4F.Epsilon;
    }

    [NotNull]
    public virtual fhpl mjxT
    {
      get
      {
        return this.source;
      }
    }

    [NotNull]
    public virtual fhpl djx6
    {
      get
      {
        return this.target;
      }
    }

    /// <summary>
    /// True only when b lies strictly between the two y values with an Epsilon margin, so endpoints
    /// are excluded.
    /// </summary>
    public virtual bool EjxB(double b)
    {
      if (this.source.LhpO < this.target.LhpO)
        return b > this.source.LhpO + AA4F.Epsilon && b < this.target.LhpO - AA4F.Epsilon;
      return b > this.target.LhpO + AA4F.Epsilon && b < this.source.LhpO - AA4F.Epsilon;
    }

    public virtual bool CjxE(double b)
    {
      if (this.source.rhp3 < this.target.rhp3)
        return b > this.source.rhp3 + AA4F.Epsilon && b < this.target.rhp3 - AA4F.Epsilon;
      return b > this.target.rhp3 + AA4F.Epsilon && b < this.source.rhp3 - AA4F.Epsilon;
    }

    [SpecialName]
    public virtual double Qjx2()
    {
      return this.intercept;
    }

    [SpecialName]
    public virtual double ujxi()
    {
      return this.slope;
    }

    public virtual double bjxM()
    {
      return this.Bjx7().bjxM();
    }

    /// <summary>
    /// Bounding box built on first access and then reused.
    /// </summary>
    [NotNull]
    public virtual vAxE Oje4
    {
      get
      {
        if (this.bounds == null)
        {
          double minX = this.source.rhp3 < this.target.rhp3 ? this.source.rhp3 : this.target.rhp3;
          double maxX = this.source.rhp3 > this.target.rhp3 ? this.source.rhp3 : this.target.rhp3;
          double minY = this.source.LhpO < this.target.LhpO ? this.source.LhpO : this.target.LhpO;
          double maxY = this.source.LhpO > this.target.LhpO ? this.source.LhpO : this.target.LhpO;
          this.bounds = new vAxE(minX, minY, maxX - minX, maxY - minY);
        }
        return this.bounds;
      }
    }

    public virtual bool vjxN([NotNull] vAxE box)
    {
      return AA4F.TA4v(box, this.source.rhp3, this.source.LhpO, this.target.rhp3, this.target.LhpO);
    }

    /// <summary>
    /// Hit test of the segment against a square 2*Epsilon wide centred on the point; the overload
    /// below uses a 0.01 tolerance instead.
    /// </summary>
    public virtual bool SjbO([NotNull] fhpl point)
    {
      double left = point.rhp3 - AA4F.Epsilon;
      double top = point.LhpO - AA4F.Epsilon;
      return AA4F.DA4B(left, top, left + 2.0 * AA4F.Epsilon, top + 2.0 * AA4F.Epsilon, this.source.rhp3, this.source.LhpO, this.target.rhp3, this.target.LhpO);
    }

    public virtual bool vjxN([NotNull] fhpl p)
    {
      double tolerance = 0.01;
      double left = p.rhp3 - tolerance;
      double top = p.LhpO - tolerance;
      return AA4F.DA4B(left, top, left + 2.0 * tolerance, top + 2.0 * tolerance, this.source.rhp3, this.source.LhpO, this.target.rhp3, this.target.LhpO);
    }

    public static bool tA46([NotNull] vAxE box, [NotNull] fhpl s, [NotNull] fhpl t)
    {
      return AA4F.TA4v(box, s.rhp3, s.LhpO, t.rhp3, t.LhpO);
    }

    public static bool TA4v([NotNull] vAxE box, double b, double c, double d, double e)
    {
      return AA4F.DA4B(box.X, box.Y, box.X + box.Width, box.Y + box.Height, b, c, d, e);
    }

    /// <summary>
    /// Cohen–Sutherland style test of whether the segment (f,g)-(h,i) touches the rectangle from
    /// (b,c) to (d,e). It returns true once either end is inside, and false when both ends share an
    /// outside side. Otherwise it moves the start onto the border it violates and tests again.
    /// </summary>
    public static bool DA4B(double b, double c, double d, double e, double f, double g, double h, double i)
    {
      int startCode = AA4F.OutCode(b, c, d, e, f, g);
      while (startCode != 0)
      {
        int endCode = AA4F.OutCode(b, c, d, e, h, i);
        if (endCode == 0)
          return true;
        if ((startCode & endCode) != 0)
          return false;
        // Bits 1 and 2 mean left or right of the rectangle: x is set to that border and y is moved
        // along the line; otherwise the same is done for the top or bottom border.
        if ((startCode & 3) != 0)
        {
          double num = (startCode & 2) == 0 ? b : d;
          g += (num - f) * (i - g) / (h - f);
          f = num;
        }
        else
        {
          double num = (startCode & 8) == 0 ? c : e;
          f += (num - g) * (h - f) / (i - g);
          g = num;
        }
        startCode = AA4F.OutCode(b, c, d, e, f, g);
      }
      return true;
    }

    /// <summary>
    /// Bit 1 means left of minX and bit 2 right of maxX. Bit 4 means below minY and bit 8 above
    /// maxY. A result of 0 means inside or on the border.
    /// </summary>
    private static sbyte OutCode(double minX, double minY, double maxX, double maxY, double x, double y)
    {
      sbyte code = 0;
      if (x < minX)
        code = 1;
      else if (x > maxX)
        code = 2;
      if (y < minY)
        code |= 4;
      else if (y > maxY)
        code |= 8;
      return code;
    }

    /// <summary>
    /// Returns the crossing point of two segments or null. The point must lie strictly inside the
    /// ranges checked by CjxE and EjxB, so crossings at endpoints are not reported. Example:
    /// (0,0)-(4,4) and (0,4)-(4,0) give x=(4-0)/(1+1)=2 and y=2.
    /// </summary>
    [CanBeNull]
    public static fhpl NA4E([NotNull] AA4F s1, [NotNull] AA4F s2)
    {
      // Swapping makes sure a vertical segment, if there is one, is handled as s1.
      if (s2.njx9())
      {
        AA4F swap = s1;
        s1 = s2;
        s2 = swap;
      }
      if (s1.njx9())
      {
        if (!s2.CjxE(s1.mjxT.rhp3))
          return null;
        double otherSlope = s2.ujxi();
        // Guards against an intercept of NaN or extreme slopes before y is evaluated at the
        // vertical's x.
        if (double.IsInfinity(otherSlope) || double.IsNaN(otherSlope))
          return null;
        double otherIntercept = s2.Qjx2();
        if (double.IsInfinity(otherIntercept) || double.IsNaN(otherIntercept))
          return null;
        double y = s2.Qjx2() + s2.ujxi() * s1.mjxT.rhp3;
        if (s1.EjxB(y))
          return new fhpl(s1.mjxT.rhp3, y);
        return null;
      }
      double slope1 = s1.ujxi();
      double slope2 = s2.ujxi();
      // Equal slopes, parallel or collinear, never yield a point.
      if (slope1 == slope2)
        return null;
      double x = (s2.Qjx2() - s1.Qjx2()) / (slope1 - slope2);
      if (s1.CjxE(x) && s2.CjxE(x))
        return new fhpl(x, x * slope1 + s1.Qjx2());
      return null;
    }

    [NotNull]
    public virtual nhpx Bjx7()
    {
      return new nhpx(this.target, this.source);
    }

    [NotNull]
    public virtual ph1F mjxk()
    {
      return new ph1F(this.target, this.source);
    }

    [SpecialName]
    public virtual double zjxd()
    {
      return this.target.rhp3 - this.source.rhp3;
    }

    [SpecialName]
    public virtual double Wjxg()
    {
      return this.target.LhpO - this.source.LhpO;
    }

    [NotNull]
    public override string ToString()
    {
      return "SP: " + this.source.ToString() + " TP: " + this.target.ToString();
    }

    /// <summary>
    /// A zero x difference stores MaxValue or MinValue by direction and a NaN intercept; njx9 sends
    /// such segments down the vertical branch of NA4E.
    /// </summary>
    public AA4F([NotNull] fhpl p1, [NotNull] fhpl p2)
    {
      this.source = p1;
      this.target = p2;
      if (p2.rhp3 == p1.rhp3)
      {
        if (p1.LhpO < p2.LhpO)
          this.slope = double.MaxValue;
        else
          this.slope = double.MinValue;
        this.intercept = double.NaN;
      }
      else
      {
        this.slope = (p2.LhpO - p1.LhpO) / (p2.rhp3 - p1.rhp3);
        this.intercept = p1.LhpO - p1.rhp3 * this.slope;
      }
    }
  }

  /// <summary>
  /// Cost term applied at the target end of an edge when only the secondary constraint list fixes a
  /// port side.
  /// </summary>
  internal class PortSideCost : qAoN
  {
    /// <summary>
    /// Returns the adjacent-edges crossing penalty when the context direction matches the side of
    /// any secondary constraint. It returns 0 when the end is not the target, when there are no
    /// constraints, or when the primary list already fixes a side.
    /// </summary>
    protected internal override double cjNi(JleK context)
    {
      iACM edgeInfo = this.HjNB.gYh9();
      if (edgeInfo.Xj78 != edgeInfo.Target)
        return 0.0;
      FAwc constraints = edgeInfo.AjkV();
      if (constraints == null)
        return 0.0;
      IList<object> primary = constraints.a(true);
      IList<object> secondary = constraints.a(false);
      if (PortSideCost.HasFixedSide(primary) || !PortSideCost.HasFixedSide(secondary))
        return 0.0;
      IIterator cursor = mqf8.c<object>(secondary);
      while (cursor.HasNext())
      {
        // Each secondary entry's side code is compared with the direction taken from the context;
        // the first match decides.
        if (PortSideCost.MatchesSide((int) ((LllN) cursor.Next()).WjI7(), context.VYAw()))
          return this.HjNB.NYh0().xj7x.GetAdjacentEdgesCrossingPenalty();
      }
      return 0.0;
    }

    /// <summary>
    /// Side codes 1, 2, 4 and 8 each need one direction; any other code matches every direction.
    /// </summary>
    private static bool MatchesSide(int side, hqSe direction)
    {
      switch (side)
      {
        case 1:
          return direction == hqSe.cqSx;
        case 2:
          return direction == hqSe.nqSg;
        case 4:
          return direction == hqSe.Right;
        case 8:
          return direction == hqSe.Left;
        default:
          return true;
      }
    }

    /// <summary>
    /// False for null or when mqf8.b reports true; otherwise true if any entry's side is other than
    /// lqzF.Any.
    /// </summary>
    private static bool HasFixedSide(IList<object> constraints)
    {
      if (constraints == null || mqf8.b<object>(constraints))
        return false;
      IIterator cursor = mqf8.c<object>(constraints);
      while (cursor.HasNext())
      {
        if (((LllN) cursor.Next()).WjI7() != lqzF.Any)
          return true;
      }
      return false;
    }
  }
}
