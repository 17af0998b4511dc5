/*
 * Edge-editing helpers: moving all of an edge's bends by one offset, offering port candidates,
 * producing snap lines for nearly axis-parallel segments, and inserting bends that keep orthogonal
 * edges orthogonal. Further helpers test an edge's path for overlap, classify segment directions
 * and remove redundant bends. Several of them rebuild the edge's point sequence with CxsW: source
 * port location, then each bend, then target port location. Segment i runs from point i to point
 * i+1, so bend i sits between segments i and i+1. Ixmc needs InitializeDrag before HandleMove,
 * CancelDrag or DragFinished, because those iterate a list that is otherwise null.
 */
using zaldaNia.Utils;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using System.Collections.Generic;
using System.Windows;
using zaldaNia.Geometry;



namespace zxGs
{
  /// <summary>
  /// Drags a whole edge by delegating to the handles of its bends and applying one shared delta to
  /// every recorded bend.
  /// </summary>
  sealed class Ixmc : Fx5n, Gx5F
  {
    private readonly txO9 edge;
    /// <summary>
    /// Filled by InitializeDrag and set to null by CancelDrag and DragFinished; the other drag
    /// methods iterate it without a null check.
    /// </summary>
    private List<BendLocation> bendLocations;
    private readonly PxrR location;

    public Ixmc(txO9 edge)
    {
      this.edge = edge;
      location = new PxrR();
    }


    public jxy3 Location { get { return location; } }

    public void InitializeDrag(ex9E context)
    {
      bool orthogonalEditing = false;
    
      // Orthogonal mode needs an fxOv from the context that passes all three checks; Mx7w is
      // called on the edge before any bend is recorded.
      fxOv orthogonalEdgeEditingContext = PxaH.TxaJ<fxOv>(context);
      if (orthogonalEdgeEditingContext != null && orthogonalEdgeEditingContext.jx73() &&
          orthogonalEdgeEditingContext.Rx7B && orthogonalEdgeEditingContext.k0ZN(context, edge))
      {
        orthogonalEdgeEditingContext.Mx7w(edge);
        orthogonalEditing = true;
      }

      // save locations of the bends
      bendLocations = new List<BendLocation>();
      int count = edge.Bends.Count;
      for (int i = 0; i < count; i++)
      {
        // With orthogonal editing and more than two bends, the first bend is skipped when segment
        // 0 (source to first bend) has a direction, and the last bend when segment count (last
        // bend to target) has one. With three bends, only the middle one may then move.
        if (orthogonalEditing && count > 2)
        {
          if (i == 0 && orthogonalEdgeEditingContext.A0Z6(edge, 0) != dx7Y.Neither)
          {
            continue;
          }
          if (i == count - 1 && orthogonalEdgeEditingContext.A0Z6(edge, count) != dx7Y.Neither)
          {
            continue;
          }
        }
        // Bends that expose no sxO6 handle are neither recorded nor moved.
        sxO6 bendHandle = PxaH.TxaJ<sxO6>(edge.Bends[i]);

        if (bendHandle != null)
        {
          // The start location is captured before the handle's own InitializeDrag runs.
          bendLocations.Add(new BendLocation(bendHandle, cxou.Ux5E(bendHandle.Location)));
          bendHandle.InitializeDrag(context);
        }
      }
    }

    public void HandleMove(ex9E context, zaldaNia.Geometry.PointD originalLocation, zaldaNia.Geometry.PointD newLocation)
    {
      // Every bend is placed relative to its recorded original, not its current position, so
      // repeated moves do not accumulate. Example: original (10,20) and a drag from (0,0) to
      // (5,-3) gives (15,17).
      var delta = newLocation - originalLocation;
      foreach (var bend in bendLocations)
      {
        bend.Handle.HandleMove(context, bend.OriginalLocation, bend.OriginalLocation + delta);
      }
      location.Exrj(delta);
    }

    public void CancelDrag(ex9E context, zaldaNia.Geometry.PointD original)
    {      
      foreach (var bend in bendLocations)
      {
        // Each handle is returned to its recorded start location; the original argument is not
        // used.
        bend.Handle.CancelDrag(context, bend.OriginalLocation);
      }
      bendLocations = null;
    }


    public void DragFinished(ex9E context, zaldaNia.Geometry.PointD originalLocation, zaldaNia.Geometry.PointD newLocation)
    {
      var delta = newLocation - originalLocation;
      foreach (var bend in bendLocations)
      {
        bend.Handle.DragFinished(context, bend.OriginalLocation, bend.OriginalLocation + delta);
      }
      bendLocations = null;
    }
    public void Xxmw(zaldaNia.Geometry.PointD delta)
    {
      cxou.Jxoz(location, delta);
    }

    /// <summary>
    /// Pairs a bend handle with the location it had when the drag began.
    /// </summary>
    class BendLocation
    {
      internal readonly sxO6 Handle;
      internal readonly zaldaNia.Geometry.PointD OriginalLocation;

      public BendLocation(sxO6 handle, zaldaNia.Geometry.PointD originalLocation)
      {
        Handle = handle;
        OriginalLocation = originalLocation;
      }
    }
  }


  /// <summary>
  /// Offers a node's ports as candidates. All four public variants ignore the cursor and the
  /// source/target distinction and return the same per-port list.
  /// </summary>
  class axmg : Jxml
  {
    protected readonly Lx9w node;

    public axmg(Lx9w node)
    {
      this.node = node;
    }

    public virtual IEnumerable<exsO> I048(ex9E context, exsO cursor)
    {
      return GetPortCandidates(context);
    }

    [Fxfb]
    protected virtual IList<exsO> GetPortCandidates([Fxfb] ex9E context)
    {
      // A new list is built on every call with one candidate per port in S0yk; it is empty when
      // the node has no ports.
      var result = new List<exsO>();
      foreach (YxZ2 port in node.S0yk)
      {
        result.Add(CreatePortCandidate(port));
      }
      return result;
    }

    /// <summary>
    /// Overridable so that subclasses can wrap each port in a different candidate type.
    /// </summary>
    protected virtual oxFE CreatePortCandidate(YxZ2 port)
    {
      return new oxFE(port);
    }

    public virtual IEnumerable<exsO> GetTargetPortCandidates(ex9E context, exsO cursor)
    {
      return GetPortCandidates(context);
    }
    public virtual IEnumerable<exsO> I048(ex9E context)
    {
      return GetPortCandidates(context);
    }

    public virtual IEnumerable<exsO> GetTargetPortCandidates(ex9E context)
    {
      return GetPortCandidates(context);
    }
  }


  public class gxm0 : qxDu
  {
    /// <summary>
    /// Adds snap lines only for edges. Each consecutive point pair from v0yh that vx9f accepts is
    /// considered. A vertical line requires oxqY on both points, and a horizontal line requires
    /// TxqF on both.
    /// </summary>
    public virtual void F04K([Fxfb] Tx9x context, [Fxfb] sV7j args, [Fxfb]  GxZi item)
    {

      var edge = item as txO9;
      if (edge != null)
      {
        var ec = context.v0yh(edge);  
        for(var i = 1; i < ec.Count; i++)
        {
          var firstPoint = ec[i-1];
          var nextPoint = ec[i];
          if (context.vx9f(firstPoint.lxqX(), nextPoint.lxqX()))
          {
            AddSnapLines(
              context,
              args,
              firstPoint.lxqX(),
              nextPoint.lxqX(),
              firstPoint.oxqY() && nextPoint.oxqY(),
              firstPoint.TxqF() && nextPoint.TxqF(),
              edge
              );
          }
        }
      }
    }

    private void AddSnapLines([Fxfb]  Tx9x context, [Fxfb]  sV7j args, zaldaNia.Geometry.PointD p0, zaldaNia.Geometry.PointD p1, bool vertical, bool horizontal, [Fxfb]  txO9 edge)
    {
      // Vertical is tested first, so a segment that qualifies both ways only gets the q04f lines.
      if (vertical && AreClose(p0.X, p1.X))
      {
        q04f(context, args, edge, p0, p1);
      }
      else if (horizontal && AreClose(p0.Y, p1.Y))
        M04a(context, args, edge, p0, p1);
    }
    /// <summary>
    /// The exact comparison comes first, so equal infinities also count as close. Otherwise the
    /// tolerance is 0.1: 10 and 10.05 are close, but 10 and 10.2 are not.
    /// </summary>
    bool AreClose(double d0, double d1)
    {
      if (d0 == d1)
      {
        return true;
      }
      return System.Math.Abs(d1 - d0) < 0.1;
    }

    /// <summary>
    /// Horizontal-segment snap lines sit at the x midpoint and p1's y.
    /// </summary>
    protected virtual void M04a(
      [Fxfb] Tx9x context,
      [Fxfb] sV7j args,
      [Fxfb] txO9 edge,
      zaldaNia.Geometry.PointD p0,
      zaldaNia.Geometry.PointD p1)
    {
      var fixedDistance = context.nxQV;
      var maximumDistance = context.fxQ0;

      // The second argument is false here and true in q04f; the rest of the construction mirrors
      // q04f.
      var edgeLookup = xV7r.pV7o(edge, false);

      var middle = new zaldaNia.Geometry.PointD((p0.X + p1.X) * 0.5d, p1.Y);
      // The active range is the segment's x extent widened by JxQq on each side. Example: p0.X 50,
      // p1.X 10 and JxQq 5 give 5 to 55.
      var switchingStart = System.Math.Min(p0.X, p1.X) - context.JxQq;
      var switchingEnd = System.Math.Max(p0.X, p1.X) + context.JxQq;
      // A fixed distance of zero still adds its two lines through EV78. The maximum-distance pair
      // below needs a strictly positive value and is added through PV7a.
      if (fixedDistance >= 0d)
      {
        args.EV78(new wV7B(middle, eVO7.Horizontal, fV7G.Top, SnapLine.SnapLineFixedDistanceKey,
                           new zaldaNia.Geometry.PointD(middle.X, middle.Y + fixedDistance), switchingStart, switchingEnd, edgeLookup, 0.4));
        args.EV78(new wV7B(middle, eVO7.Horizontal, fV7G.Bottom, SnapLine.SnapLineFixedDistanceKey,
                           new zaldaNia.Geometry.PointD(middle.X, middle.Y - fixedDistance), switchingStart, switchingEnd, edgeLookup, 0.4));
      }
      if (maximumDistance > 0d)
      {
        args.PV7a(new wV7B(middle, eVO7.Horizontal, fV7G.Top, SnapLine.SnapLineFixedDistanceKey,
                           new zaldaNia.Geometry.PointD(middle.X, middle.Y + maximumDistance), switchingStart, switchingEnd, edgeLookup, 0.4));
        args.PV7a(new wV7B(middle, eVO7.Horizontal, fV7G.Bottom, SnapLine.SnapLineFixedDistanceKey,
                           new zaldaNia.Geometry.PointD(middle.X, middle.Y - maximumDistance), switchingStart, switchingEnd, edgeLookup, 0.4));
      }
      // The centre OrthogonalSnapLine is added whatever the two distances are.
      args.PV7a(new OrthogonalSnapLine(eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineVariableLineKey, middle, edgeLookup,
                                             0.2));
    }

    /// <summary>
    /// Vertical counterpart of M04a. It uses p0's x and the y midpoint, the range runs along y, and
    /// Left gets +distance while Right gets −distance on x.
    /// </summary>
    protected virtual void q04f(
      [Fxfb] Tx9x context,
      [Fxfb] sV7j args,
      [Fxfb] txO9 edge,
      zaldaNia.Geometry.PointD p0,
      zaldaNia.Geometry.PointD p1)
    {
      var fixedDistance = context.nxQV;
      var maximumDistance = context.fxQ0;
      var edgeLookup = xV7r.pV7o(edge, true);

      var middle = new zaldaNia.Geometry.PointD(p0.X, (p1.Y + p0.Y) * 0.5d);
      var switchingStart = System.Math.Min(p0.Y, p1.Y) - context.JxQq;
      var switchingEnd = System.Math.Max(p0.Y, p1.Y) + context.JxQq;
      if (fixedDistance >= 0d)
      {
        args.EV78(new wV7B(middle, eVO7.Vertical, fV7G.Left, SnapLine.SnapLineFixedDistanceKey,
                           new zaldaNia.Geometry.PointD(middle.X + fixedDistance, middle.Y), switchingStart, switchingEnd, edgeLookup, 0.4));
        args.EV78(new wV7B(middle, eVO7.Vertical, fV7G.Right, SnapLine.SnapLineFixedDistanceKey,
                           new zaldaNia.Geometry.PointD(middle.X - fixedDistance, middle.Y), switchingStart, switchingEnd, edgeLookup, 0.4));
      }
      if (maximumDistance > 0d)
      {
        args.PV7a(new wV7B(middle, eVO7.Vertical, fV7G.Left, SnapLine.SnapLineFixedDistanceKey,
                           new zaldaNia.Geometry.PointD(middle.X + maximumDistance, middle.Y), switchingStart, switchingEnd, edgeLookup, 0.4));
        args.PV7a(new wV7B(middle, eVO7.Vertical, fV7G.Right, SnapLine.SnapLineFixedDistanceKey,
                           new zaldaNia.Geometry.PointD(middle.X - maximumDistance, middle.Y), switchingStart, switchingEnd, edgeLookup, 0.4));
      }
      args.PV7a(new OrthogonalSnapLine(eVO7.Vertical, fV7G.Center, SnapLine.SnapLineVariableLineKey, middle, edgeLookup,
                                             0.2));
    }
    internal static readonly gxm0 DxmB = new gxm0();
  }


  public class FxmR : PxmY
  {
    [Fxfb]
    public static readonly PxmY jxmG = EVUp.wVUX;

    /// <summary>
    /// Inserts one or two bends on the segment nearest to reference and returns an index into
    /// edge.Bends. This is the index passed to Q0o8 for the single bend, or the chosen one of two
    /// orthogonal bends.
    /// </summary>
    public int I04d(ex9E context, ox6I bendInserter, txO9 edge, zaldaNia.Geometry.PointD reference)
    {
      var lineSegments = new CxsW(edge.Bends, (jxy3) Xx6i.yxvw(edge.SourcePort),
                                  (jxy3) Xx6i.yxvw(edge.TargetPort));
      int lineSegmentIndex = -1;

      // Starting at double.MaxValue means the index stays -1 when there are fewer than two points
      // or no segment's squared distance is below MaxValue.
      double squareDistance = double.MaxValue;

      for (int i = 0; i < lineSegments.Count - 1; i++)
      {
        var segmentStart = lineSegments[i];
        var segmentEnd = lineSegments[i + 1];

        double sqrDist = reference.zxyf(cxou.Ux5E(segmentStart), cxou.Ux5E(segmentEnd));
        if (sqrDist < squareDistance)
        {
          lineSegmentIndex = i;
          squareDistance = sqrDist;
        }
      }

      if (lineSegmentIndex <= -1)
      {
        return -1;
      }

      var bend1 = lineSegments[lineSegmentIndex];
      var bend2 = lineSegments[lineSegmentIndex+1];

      // The new bend location is what IxyK computes from reference and the nearest segment's
      // endpoints.
      var bend = reference.IxyK(cxou.Ux5E(bend1), cxou.Ux5E(bend2));

      // Any missing precondition for orthogonal editing falls back to one plain bend at the
      // nearest segment's index. These are: no context, an input mode that is not dSVB or fails
      // aSgE, no fxOv, a disabled fxOv, an edge failing k0ZN, or a Neither direction.
      if (context == null)
      {
        bendInserter.Q0o8(edge, bend, lineSegmentIndex);
        return lineSegmentIndex;
      }


      var inputMode = context.C0yJ as dSVB;
      if (inputMode == null || !inputMode.aSgE())
      {
        bendInserter.Q0o8(edge, bend, lineSegmentIndex);
        return lineSegmentIndex;
      }
      var orthogonalEdgeEditingContext = PxaH.TxaJ<fxOv>(context);
      if (orthogonalEdgeEditingContext == null || !orthogonalEdgeEditingContext.Enabled)
      {
        bendInserter.Q0o8(edge, bend, lineSegmentIndex);
        return lineSegmentIndex;
      }

      if (orthogonalEdgeEditingContext.k0ZN(context, edge))
      {
        var edgeDirectionAtBendSegment = orthogonalEdgeEditingContext.A0Z6(edge, lineSegmentIndex);
        if (edgeDirectionAtBendSegment != dx7Y.Neither)
        {
          var hseg1 = cxou.Ux5E(bend1);
          var hseg2 = cxou.Ux5E(bend2);
          if (edgeDirectionAtBendSegment == dx7Y.Horizontal)
          {
            // On a horizontal segment, two bends share bend.X and take the y of each segment end.
            // This forms a step that a perpendicular drag can open.
            bendInserter.Q0o8(edge, new zaldaNia.Geometry.PointD(bend.X, hseg1.Y), lineSegmentIndex);
            bendInserter.Q0o8(edge, new zaldaNia.Geometry.PointD(bend.X, hseg2.Y), lineSegmentIndex + 1);
            // The check against Bends.Count − 2 runs after the two insertions, so it matches the
            // segment that was last before them. At an end segment where S0ZI is false, the
            // returned bend is the one away from that end.
            if (lineSegmentIndex == 0 && !orthogonalEdgeEditingContext.S0ZI(edge, true))
            {
              return lineSegmentIndex + 1;
            }
            if (lineSegmentIndex == edge.Bends.Count - 2 && !orthogonalEdgeEditingContext.S0ZI(edge, false))
            {
              return lineSegmentIndex;
            }
            // Otherwise the bend nearer its segment end is returned. Example: ends at x 0 and 100
            // with bend.X 30 returns lineSegmentIndex, because |30| < |70|.
            if (System.Math.Abs(bend.X - hseg1.X) < System.Math.Abs(bend.X - hseg2.X))
              return lineSegmentIndex;
            else
              return lineSegmentIndex + 1;
          }
          else
          {
            // Vertical counterpart: both bends take bend.Y, with the x of each segment end.
            bendInserter.Q0o8(edge, new zaldaNia.Geometry.PointD(hseg1.X, bend.Y), lineSegmentIndex);
            bendInserter.Q0o8(edge, new zaldaNia.Geometry.PointD(hseg2.X, bend.Y), lineSegmentIndex + 1);
            if (lineSegmentIndex == 0 && !orthogonalEdgeEditingContext.S0ZI(edge, true))
            {
              return lineSegmentIndex + 1;
            }
            if (lineSegmentIndex == edge.Bends.Count - 2 && !orthogonalEdgeEditingContext.S0ZI(edge, false))
            {
              return lineSegmentIndex;
            }
            if (System.Math.Abs(bend.Y - hseg1.Y) < System.Math.Abs(bend.Y - hseg2.Y))
              return lineSegmentIndex;
            else
              return lineSegmentIndex + 1;
          }
        }
      }

      bendInserter.Q0o8(edge, bend, lineSegmentIndex);
      return lineSegmentIndex;
    }
  }


  sealed class uxmK: BxmE
  {
    internal static readonly BxmE kxmj = new uxmK();

    /// <summary>
    /// Intentionally empty: the shared kxmj instance adds nothing for any edge.
    /// </summary>
    public void J0yU(Tx9x context, QxOc args, IListEnumerable<CxqI> points, txO9 edge)
    {
    }
  }


  sealed class bxm8 : DxDI
  {
    private readonly txO9 edge;

    public bxm8(txO9 edge)
    {
      this.edge = edge;
    }

    /// <summary>
    /// Returns true as soon as Nxds hits any point or mxdg reports a finite value for any
    /// consecutive pair, using R0Zr from the context. An empty point sequence yields false.
    /// </summary>
    public bool IsInPath([Fxfb]  ex9E context, dxfu lineOverlapChecker)
    {
      var points = new CxsW(edge.Bends, (jxy3) Xx6i.yxvw(edge.SourcePort),
                            (jxy3) Xx6i.yxvw(edge.TargetPort));
      jxy3 previousPoint = null;
      foreach (var point in points)
      {
        if (lineOverlapChecker.Nxds(cxou.Ux5E(point), context.R0Zr))
        {
          return true;
        }

        if (previousPoint != null)
        {
          if (!double.IsPositiveInfinity(lineOverlapChecker.mxdg(cxou.Ux5E(previousPoint), cxou.Ux5E(point), context.R0Zr)))
          {
            return true;
          }
        }
        previousPoint = point;
      }
      return false;
    }
  }


  public class Mxm9 : Pxm4
  {
    internal static readonly Pxm4 XxmN = new Mxm9();

    public virtual dx7Y A0Z6(ex9E context, txO9 edge, int index)
    {
      return nxmQ(edge, index);
    }

    /// <summary>
    /// Reports a segment's direction; index must lie between 0 and the bend count. A segment too
    /// short to classify takes its direction from the nearest classifiable neighbour, on the
    /// assumption that directions alternate.
    /// </summary>
    internal static dx7Y nxmQ(txO9 edge, int index)
    {
      var points = new CxsW(edge.Bends, (jxy3) Xx6i.yxvw(edge.SourcePort),
                            (jxy3) Xx6i.yxvw(edge.TargetPort));
      zaldaNia.Geometry.PointD delta = cxou.Ux5E(points[index + 1]) - cxou.Ux5E(points[index]);

      // The non-zero code is cast straight to dx7Y, so this relies on dx7Y's numeric values for 1,
      // 2 and 3.
      int direction = Classify(delta);
      if (direction != 0)
      {
        return (dx7Y) direction;
      }

      // The count starts at 1 for the segment itself and grows with each further too-short
      // segment. A diagonal neighbour stops the forward search and lets the backward search
      // decide.
      int forwardCount = 1;
      for (int i = index + 1; i < points.Count - 1; ++i)
      {
        int segmentDirection = Classify(cxou.Ux5E(points[i + 1]) - cxou.Ux5E(points[i]));
        if (segmentDirection != 3)
        {
          if (segmentDirection == 0)
          {
            ++forwardCount;
            continue;
          }
          // The parity rule means one too-short segment followed by a horizontal one gives
          // Vertical. With two too-short segments before the horizontal one, the count is 2 and
          // the result is Horizontal.
          if (segmentDirection == 2 == (forwardCount % 2 == 0))
            return dx7Y.Vertical;
          return dx7Y.Horizontal;
        }
        break;
      }

      int backwardCount = 1;
      for (int i = index - 1; i >= 0; --i)
      {
        int segmentDirection = Classify(cxou.Ux5E(points[i + 1]) - cxou.Ux5E(points[i]));
        if (segmentDirection != 3)
        {
          if (segmentDirection == 0)
          {
            ++backwardCount;
            continue;
          }
          if (segmentDirection == 2 == (backwardCount % 2 == 0))
            return dx7Y.Vertical;
          return dx7Y.Horizontal;
        }
        // Looking backward, a diagonal neighbour ends the search with Neither.
        return dx7Y.Neither;
      }
      // When every other segment is also too short, an exactly zero-length segment gets Horizontal
      // at odd indices and Vertical at even ones. A tiny but non-zero segment gets Neither.
      if ((delta.SquaredVectorLength == 0.0))
      {
        if (index%2 != 0)
          return dx7Y.Horizontal;
        return dx7Y.Vertical;
      }
      return dx7Y.Neither;
    }

    /// <summary>
    /// Returns 0 when both components are under 0.01, 2 for vertical, 1 for horizontal and 3 for
    /// diagonal. A value of exactly 0.01 on the long axis still counts as too short.
    /// </summary>
    private static int Classify(zaldaNia.Geometry.PointD a)
    {
      if (System.Math.Abs(a.X) < 0.01)
      {
        if (System.Math.Abs(a.Y) > 0.01)
          return 2;
        return 0;
      }
      if (System.Math.Abs(a.Y) < 0.01)
      {
        if (System.Math.Abs(a.X) > 0.01)
          return 1;
        return 0;
      }
      return 3;
    }

    public virtual bool S0ZI(ex9E context, txO9 edge, bool source)
    {
      return false;
    }

    public virtual bool n04Z(ex9E context, txO9 edge)
    {
      return true;
    }

    public virtual void u04l(ex9E context, ox6I bendInserter, txO9 edge)
    {
      SimplifyBends(context, edge, bendInserter);
    }

    private void SimplifyBends(ex9E context, txO9 edge, ox6I bendInserter)
    {
      // Without a supplied or context-provided inserter, nothing is simplified.
      ox6I inserter = bendInserter ?? Xx6i.hx62(context);
      fxOv orthogonalEdgeEditingContext = PxaH.TxaJ<fxOv>(context);
      if (inserter == null)
      {
        return;
      }
      int removed;
      // Both passes repeat until a round removes nothing, because removing one bend can make its
      // neighbours duplicate or collinear.
      do
      {
        var count = edge.Bends.Count;
        RemoveDuplicateBends(context, edge, inserter);
        RemoveCollinearBends(context, orthogonalEdgeEditingContext, edge, inserter);
        removed = count - edge.Bends.Count;
      } while (removed > 0);
    }

    /// <summary>
    /// Bend i is collinear when segments i and i+1 share an orthogonal direction. The fxOv's
    /// classification is preferred over this class's own A0Z6.
    /// </summary>
    private void RemoveCollinearBends(ex9E context, fxOv orthogonalEdgeEditingContext, txO9 edge, [Fxfb] ox6I bendInserter)
    {
      if (edge.Bends.Count == 0)
        return;
      int index = 0;
      while (index < edge.Bends.Count)
      {
        dx7Y direction = orthogonalEdgeEditingContext != null
                      ? orthogonalEdgeEditingContext.A0Z6(edge, index)
                      : A0Z6(context, edge, index);
        dx7Y nextDirection = orthogonalEdgeEditingContext != null
                     ? orthogonalEdgeEditingContext.A0Z6(edge, index + 1)
                     : A0Z6(context, edge, index + 1);
        if (direction == dx7Y.Horizontal && nextDirection == dx7Y.Horizontal)
        {
          var pos = edge.Bends[index];
          if (h04r(context, pos))
          {
            // The index is not advanced after a removal, so the bend that moves into this slot is
            // checked next.
            bendInserter.Remove(pos);
          }
          else
            ++index;
        }
        else if (direction == dx7Y.Vertical && nextDirection == dx7Y.Vertical)
        {
          var pos = edge.Bends[index];
          if (h04r(context, pos))
          {
            bendInserter.Remove(pos);
          }
          else
            ++index;
        }
        else
          ++index;
      }
    }

    /// <summary>
    /// Each step compares the endpoints of segment localIndex. At 0 this is the source and the
    /// first bend; at Bends.Count it is the last bend and the target.
    /// </summary>
    private void RemoveDuplicateBends(ex9E context, txO9 edge, [Fxfb] ox6I bendInserter)
    {
      if (edge.Bends.Count == 0)
        return;
      int localIndex = 0;
      while (localIndex <= edge.Bends.Count && edge.Bends.Count > 0)
      {
        zaldaNia.Geometry.PointD previous =
          localIndex == 0
            ? Xx6i.yxvw(edge.SourcePort)
            : cxou.Ux5E(edge.Bends[localIndex - 1].Location);
        zaldaNia.Geometry.PointD next =
          localIndex == edge.Bends.Count
            ? Xx6i.yxvw(edge.TargetPort)
            : cxou.Ux5E(edge.Bends[localIndex].Location);

        zaldaNia.Geometry.PointD diff = previous - next;

        if (System.Math.Abs(diff.X) < 0.01 && System.Math.Abs(diff.Y) < 0.01)
        {
          // The bend removed is the segment's end bend, or the last bend for the final segment.
          // Example: bends at (10,10) and (10,10.005) lose the second one at localIndex 1.
          var bend = localIndex < edge.Bends.Count
                       ? edge.Bends[localIndex]
                       : edge.Bends[localIndex - 1];
          if (h04r(context, bend))
          {
            bendInserter.Remove(bend);
            // Continuing without advancing rechecks the same slot against the next bend. The loop
            // ends once no bends remain.
            continue;
          }
        }
        ++localIndex;
      }
    }

    /// <summary>
    /// Default approves every removal; subclasses can override it to keep specific bends.
    /// </summary>
    protected virtual bool h04r([Fxfb] ex9E context, [Fxfb] WxLX bend)
    {
      return true;
    }
  }


  class Vxmy : cxmf
  {
    protected readonly txO9 edge;

    public Vxmy(txO9 edge)
    {
      this.edge = edge;
    }

    protected virtual oxFE CreatePortCandidate(ex9E context, YxZ2 port)
    {
      return new oxFE(port);
    }

    /// <summary>
    /// Defers to the Jxml found on the source port's owner. Without one, the edge's current source
    /// port is the only candidate.
    /// </summary>
    public virtual IEnumerable<exsO> I048(ex9E context)
    {
      var provider = edge.SourcePort.Owner.Lookup(typeof (Jxml)) as Jxml;
      if (provider != null)
        return provider.I048(context);
      var result = new List<exsO>();  
      result.Add(CreatePortCandidate(context, edge.SourcePort));
      return result;
    }

    /// <summary>
    /// Target counterpart of I048, using GetTargetPortCandidates on the owner's provider.
    /// </summary>
    public virtual IEnumerable<exsO> b04L(ex9E context)
    {
      var provider = edge.TargetPort.Owner.Lookup(typeof(Jxml)) as Jxml;
      if (provider != null)
        return (provider.GetTargetPortCandidates(context));
      var result = new List<exsO>();  
      result.Add(CreatePortCandidate(context, edge.TargetPort));
      return result;
    }
  }


  /// <summary>
  /// Shared factory for port relocation handles; the settable Instance lets another ExHV replace
  /// the default.
  /// </summary>
  sealed class Gxmo : ExHV
  {
    public static ExHV Instance
    {
      get { return instance; }
      set { instance = value; }
    }

    public sxO6 Q0oI(ex9E context, txO9 edge, bool sourceEnd)
    {
      // Each call creates a new handle for the given edge end, passing null as the first argument.
      return new PortRelocationHandle(null, edge, sourceEnd);
    }

    static ExHV instance = new Gxmo();
  }
}
