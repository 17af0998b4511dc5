/*
 * Drives the interactive creation of an edge held in hgRn, from start to finish or cancel.
 * OnBeginCreation starts it, and OnMoving calls UpdateTarget to pick the closest target candidate
 * (cgRk) and apply snapping through Jgjt. UpdateTarget then moves the free end and keeps the last
 * segment axis-parallel. OnCreateBend and OnRemoveBend grow or shrink the bend list, inserting at
 * the front when Og8c is set and at the end otherwise. OnFinish or OnCancel closes the gesture and
 * both call Cleanup, which resets the shared fields. The flag agK6 marks that a creation is in
 * progress and gates target lookup.
 */
#region 1.1.1.2 Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zxGs;

#endregion

namespace zaldaNia.Controls.Input
{
  #region 1.1.1.1 Class CreateEdgeInputMode

  public partial class CreateEdgeInputMode : qx6N
  {
    protected virtual KSRG GetSourcePortDirection()
    {
      // delta is the offset of kgKa.h() from StartPoint, and its dominant axis picks a first-guess
      // direction.
      PointD delta = kgKa.h() - cxou.Ux5E((jxy3)StartPoint);
      PointD portLocation = Xx6i.yxvw(hgRn.SourcePort);
      INode node = hgRn.SourcePort.Owner as INode;
      KSRG direction;
      // Ties between |X| and |Y| fall to the vertical branch, so delta (5, 5) gives South.
      if (Math.Abs(delta.X) > Math.Abs(delta.Y))
        direction = delta.X > 0.0 ? KSRG.East : KSRG.West;
      else
        direction = delta.Y > 0.0 ? KSRG.South : KSRG.North;

      if (node != null)
      {
        // With Width 40 and egR5 0.25, halfWidth is 5, so each corner box measured below is 10
        // wide.
        double halfWidth = node.Layout.Width / 2.0 * egR5;
        double halfHeight = node.Layout.Height / 2.0 * egR5;
        SizeD size = new SizeD(halfWidth * 2.0, halfHeight * 2.0);
        // A zero-size node, or a zero egR5, has no area, so the corner and side tests are skipped.
        if (size.Area > 0.0)
        {
          // The corners run clockwise from the top left, the order the rules below assume.
          RectD[] corners = new RectD[]
          {
            RectD.Kxrp(mxor.Rxoi(node.Layout), size),
            RectD.Kxrp(mxor.Pxok(node.Layout), size),
            RectD.Kxrp(mxor.bxoA(node.Layout), size),
            RectD.Kxrp(mxor.Rxo6(node.Layout), size)
          };
          // Inside a corner box the result is one of that corner's two sides, and the first-guess
          // direction decides which.
          if (corners[0].ExrU(portLocation, 0.0))
            return direction == KSRG.North || direction == KSRG.East ? KSRG.North : KSRG.West;
          if (corners[1].ExrU(portLocation, 0.0))
            return direction == KSRG.North || direction == KSRG.West ? KSRG.North : KSRG.East;
          if (corners[2].ExrU(portLocation, 0.0))
            return direction == KSRG.North || direction == KSRG.East ? KSRG.East : KSRG.South;
          if (corners[3].ExrU(portLocation, 0.0))
            return direction == KSRG.North || direction == KSRG.West ? KSRG.West : KSRG.South;

          PointD center = mxor.qxov(node.Layout);
          RectD[] sides = new RectD[4];
          // Each side strip is built around a point on that side of the layout, spans the layout's
          // full length along it and has the same scaled depth as the corners.
          sides[0] = RectD.Kxrp(new PointD(center.X, node.Layout.Y), new SizeD(node.Layout.Width, halfHeight * 2.0));
          sides[1] = RectD.Kxrp(new PointD(mxor.hxo2(node.Layout), center.Y), new SizeD(halfWidth * 2.0, node.Layout.Height));
          sides[2] = RectD.Kxrp(new PointD(center.X, mxor.Exo1(node.Layout)), new SizeD(node.Layout.Width, halfHeight * 2.0));
          sides[3] = RectD.Kxrp(new PointD(node.Layout.X, center.Y), new SizeD(halfWidth * 2.0, node.Layout.Height));
          for (int side = 0; side < 4; side++)
          {
            // The side index is cast straight to KSRG, so strip i stands for enum value i.
            if (sides[side].ExrU(portLocation, 0.0))
              return (KSRG)side;
          }
        }

        // The search below starts at candidate one below direction because the loop adds one
        // before testing, so direction itself is tried first. For direction value 3 the order is
        // 3, 0, 1, 2.
        if (Graph.BSo8(node))
        {
          bool free = false;
          int candidate = (int)direction - 1;
          for (int tries = 0; tries < 4 && !free; tries++)
          {
            candidate = (candidate + 1) % 4;
            free = IsDirectionFree(node, portLocation, candidate);
          }
          if (free)
            return (KSRG)candidate;
        }
      }

      // When no rule applies, the result is perpendicular to the first guess, and the sign of the
      // minor delta component picks the side. Delta (3, -10) gives North first and East here.
      if (direction == KSRG.North || direction == KSRG.South)
        return delta.X > 0.0 ? KSRG.East : KSRG.West;
      return delta.Y > 0.0 ? KSRG.South : KSRG.North;
    }

    /// <summary>
    /// Returns false when an existing edge of node leaves on the given side within vgRb of
    /// portLocation.
    /// </summary>
    private bool IsDirectionFree(INode node, PointD portLocation, int direction)
    {
      List<PointD> occupied = new List<PointD>();
      // For these edges the segment end at the node is the target port, and the neighbour is the
      // last bend, or the source port when there are no bends.
      foreach (txO9 edge in Xx6i.Pxv8(Graph, node))
      {
        PointD location = Xx6i.yxvw(edge.TargetPort);
        PointD neighbor = edge.Bends.Count > 0
            ? cxou.Ux5E(edge.Bends[edge.Bends.Count - 1].Location)
            : Xx6i.yxvw(edge.SourcePort);
        PointD delta = neighbor - location;
        int side = -1;
        // Only segments within 0.001 of axis-parallel get a side. Diagonal segments keep -1 and
        // never block a direction.
        if (Math.Abs(delta.X) < 0.001)
          side = delta.Y < 0.0 ? 0 : 2;
        else if (Math.Abs(delta.Y) < 0.001)
          side = delta.X > 0.0 ? 1 : 3;
        if (side == direction)
          occupied.Add(location);
      }
      foreach (txO9 edge in Xx6i.wxva(Graph, node))
      {
        // For these edges the node end is the source port, and the neighbour is the first bend or
        // else the target port.
        PointD location = Xx6i.yxvw(edge.SourcePort);
        PointD neighbor = edge.Bends.Count > 0
            ? cxou.Ux5E(edge.Bends[0].Location)
            : Xx6i.yxvw(edge.TargetPort);
        PointD delta = neighbor - location;
        int side = -1;
        // For this group of connections, as above, a neighbour with larger Y maps to side 2
        // rather than side 0.
        if (Math.Abs(delta.X) < 0.001)
          side = delta.Y < 0.0 ? 0 : 2;
        else if (Math.Abs(delta.Y) < 0.001)
          side = delta.X > 0.0 ? 1 : 3;
        if (side == direction)
          occupied.Add(location);
      }
      foreach (PointD location in occupied)
      {
        // On sides 0 and 2 ports spread along X, so the X distance is compared. On sides 1 and 3
        // the Y distance is compared.
        double distance = direction % 2 == 0
            ? Math.Abs(location.X - portLocation.X)
            : Math.Abs(location.Y - portLocation.Y);
        if (distance < vgRb)
          return false;
      }
      return true;
    }

    private void OnBeginCreation(xV8z transition)
    {
      // kgKa.y() runs before tgMo checks StartPoint, and the target is only updated and listeners
      // told when that check passes.
      kgKa.y();
      if (tgMo(StartPoint))
      {
        UpdateTarget(kgKa.h());
        OnEdgeCreationStarted(new c3SV(hgRn, null, null, null, null));
        // The state machine's JVaO is switched to PgBA only once creation has really begun.
        HgB7.JVaO = PgBA;
        if (Jg8P != null)
          Jg8P.e();
      }
    }

    protected virtual void OnEdgeCreationStarted([Fxfb] c3SV args)
    {
      if (qgjT != null)
        qgjT(this, args);
    }

    public event EventHandler<c3SV> EdgeCreationStarted
    {
      add
      {
        // The add loop is a lock-free combine: it retries when another thread replaced qgjT
        // between the read and the CompareExchange.
        EventHandler<c3SV> current = qgjT;
        EventHandler<c3SV> previous;
        do
        {
          previous = current;
          EventHandler<c3SV> combined = (EventHandler<c3SV>)Delegate.Combine(previous, value);
          current = Interlocked.CompareExchange(ref qgjT, combined, previous);
        }
        while ((object)current != (object)previous);
      }
      remove
      {
        // The remove loop uses the same compare-and-swap retry as add, so concurrent subscribe and
        // unsubscribe calls do not lose each other's handlers.
        EventHandler<c3SV> current = qgjT;
        EventHandler<c3SV> previous;
        do
        {
          previous = current;
          EventHandler<c3SV> reduced = (EventHandler<c3SV>)Delegate.Remove(previous, value);
          current = Interlocked.CompareExchange(ref qgjT, reduced, previous);
        }
        while ((object)current != (object)previous);
      }
    }

    private void OnMoving(xV8z transition)
    {
      // The same context is passed to u0k8 before the update and to s0ka after it, so the update
      // is bracketed by both.
      vx7n context = EgME();
      u0k8(context);
      UpdateFromMouse();
      s0ka(context);
    }

    private void UpdateFromMouse()
    {
      PointD location = kgKa.h();
      UpdateTarget(location);
    }

    private void CollectTargetPortLocations()
    {
      // The same target port locations are stored twice, one list sorted by X and one by Y.
      // FindNearestByX and FindNearestByY rely on that order for their binary search.
      sgKX = new List<PointD>();
      SgKD = new List<PointD>();
      Jxml edgeCreator = UgMQ(default(PointD), null);
      IEnumerable<exsO> candidates;
      // Og8c selects the I048 candidate query and PgKQ adds an extra argument, giving four query
      // forms.
      if (Og8c)
      {
        if (PgKQ != null)
          candidates = edgeCreator.I048(QgM9(), PgKQ);
        else
          candidates = edgeCreator.I048(QgM9());
      }
      else if (PgKQ != null)
      {
        candidates = edgeCreator.GetTargetPortCandidates(QgM9(), PgKQ);
      }
      else
      {
        candidates = edgeCreator.GetTargetPortCandidates(QgM9());
      }

      foreach (exsO candidate in candidates)
      {
        // Candidates whose I04v() is not the default value are left out of the snap lists.
        if (candidate.I04v() != default)
          continue;
        fxZm model = candidate.m0yL;
        PointD location = model.D0L6.GetLocation(new p3BL(candidate.Owner, model), model);
        sgKX.Add(location);
        SgKD.Add(location);
      }
      sgKX.Sort((first, second) => first.X.CompareTo(second.X));
      SgKD.Sort((first, second) => first.Y.CompareTo(second.Y));
    }

    private void AddPortSnapResults(PointD location, QxOc context)
    {
      PointD? nearestX = FindNearestByX(location.X, sgKX);
      if (nearestX.HasValue)
      {
        double deltaX = nearestX.Value.X - location.X;
        // A snap is only offered within jgKm. The snapped point takes the port's X and keeps the
        // pointer's Y, so only one axis moves.
        if (Math.Abs(deltaX) < jgKm)
        {
          PointD snapped = new PointD(nearestX.Value.X, location.Y);
          OrthogonalSnapLine snapLine = new OrthogonalSnapLine(eVO7.Vertical, fV7G.Center, SnapLine.SnapLineFixedLineKey, cxou.Ux5E((jxy3)nearestX.Value), nearestX.Value.Y, snapped.Y, this, 100.0);
          context.A0ZZ(new dVOy(100.0, deltaX, snapLine, snapLine, snapped, this, nx2X.SnappedX));
        }
      }

      PointD? nearestY = FindNearestByY(location.Y, SgKD);
      if (nearestY.HasValue)
      {
        double deltaY = nearestY.Value.Y - location.Y;
        if (Math.Abs(deltaY) < jgKm)
        {
          // Same rule on the other axis: the port's Y is taken and the pointer's X is kept.
          PointD snapped = new PointD(location.X, nearestY.Value.Y);
          OrthogonalSnapLine snapLine = new OrthogonalSnapLine(eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineFixedLineKey, cxou.Ux5E((jxy3)nearestY.Value), nearestY.Value.X, snapped.X, this, 100.0);
          context.A0ZZ(new dVOy(100.0, deltaY, snapLine, snapLine, snapped, this, nx2X.SnappedY));
        }
      }
    }

    /// <summary>
    /// Needs points sorted by X. Values outside the range return the nearest end, and a null or
    /// empty list returns null. For Xs [0, 10, 20] and x 14, the search narrows to indices 1 and 2
    /// and returns 10, because 4 &lt; 6.
    /// </summary>
    private PointD? FindNearestByX(double x, List<PointD> points)
    {
      if (points != null && points.Count > 0)
      {
        int low = 0;
        int high = points.Count - 1;
        if (points[low].X > x)
          return points[low];
        if (points[high].X < x)
          return points[high];
        while (low < high - 1)
        {
          int middle = (low + high) / 2;
          PointD point = points[middle];
          if (point.X == x)
            return point;
          if (point.X < x)
            low = middle;
          else
            high = middle;
        }
        double lowDistance = Math.Abs(points[low].X - x);
        double highDistance = Math.Abs(points[high].X - x);
        // On equal distances the higher element wins.
        if (lowDistance < highDistance)
          return points[low];
        return points[high];
      }
      return null;
    }

    /// <summary>
    /// Mirror of FindNearestByX on the Y coordinate. It needs the list sorted by Y.
    /// </summary>
    private PointD? FindNearestByY(double y, List<PointD> points)
    {
      if (points != null && points.Count > 0)
      {
        int low = 0;
        int high = points.Count - 1;
        if (points[low].Y > y)
          return points[low];
        if (points[high].Y < y)
          return points[high];
        while (low < high - 1)
        {
          int middle = (low + high) / 2;
          PointD point = points[middle];
          if (point.Y == y)
            return point;
          if (point.Y < y)
            low = middle;
          else
            high = middle;
        }
        double lowDistance = Math.Abs(points[low].Y - y);
        double highDistance = Math.Abs(points[high].Y - y);
        if (lowDistance < highDistance)
          return points[low];
        return points[high];
      }
      return null;
    }

    private Ix2O CreateBendSnapResult(PointD location)
    {
      bool snappedX = false;
      bool snappedY = false;
      jxy3 reference;
      // The reference is the last bend, or the source port when no bends exist yet.
      if (hgRn.Bends.Count <= 0)
        reference = (jxy3)Xx6i.yxvw(hgRn.SourcePort);
      else
        reference = hgRn.Bends[hgRn.Bends.Count - 1].Location;

      double deltaX = Math.Abs(location.X - reference.X);
      double deltaY = Math.Abs(location.Y - reference.Y);
      // Only the axis with the smaller offset can snap, and only under jgKm. For location (103,
      // 250), reference (100, 100) and jgKm 5, the result is (100, 250) with SnappedX. Equal
      // offsets go to the Y test.
      if (deltaX < deltaY)
      {
        if (deltaX < jgKm)
        {
          snappedX = true;
          location = new PointD(reference.X, location.Y);
        }
      }
      else if (deltaY < jgKm)
      {
        snappedY = true;
        location = new PointD(location.X, reference.Y);
      }

      nx2X snapType;
      if (snappedX)
        snapType = nx2X.SnappedX;
      else if (snappedY)
        snapType = nx2X.SnappedY;
      else
        snapType = nx2X.NotSnapped;
      return px21.Fx2k(location, 90.0, this, fx2C.Ex2q, snapType);
    }

    protected virtual void UpdateTarget(PointD location)
    {
      if (agK6)
      {
        OgMc();
        // Candidates are searched only when IgKJ or Canvas is null or IgKJ reports a hit.
        // Otherwise the current target cgRk is dropped.
        if (IgKJ == null || Canvas == null || IgKJ.IsHit(QgM9(), location))
        {
          IEnumerable<exsO> candidates = b04L(location, rgRa && RgMK());
          exsO closest = j0k0(candidates, location);
          cgRk = closest;
          if ((Agb1 & dSRE.Target) == dSRE.Target)
          {
            if (igMl())
            {
              if (Jg8P != null)
                Jg8P.e();
            }
            else
            {
              // All candidates except the closest are handed over separately from it.
              wgGO().pVB6(candidates.Where(candidate => candidate != closest), closest);
            }
          }
        }
        else
        {
          if (Jg8P != null)
            Jg8P.e();
          cgRk = null;
        }
      }

      VVOM snapResult = new VVOM(location, nx2X.NotSnapped);
      if (Jgjt != null)
        snapResult = Jgjt.H0Zb(location, Egju);

      PointD targetLocation;
      // A chosen target with dgGV set overrides the snap result, and GgMq supplies the location.
      if (cgRk != null && dgGV)
        targetLocation = GgMq(cgRk, new PointD?(location));
      else
        targetLocation = snapResult.Location;

      // S0kM must run before AdjustOrthogonalSegment, because the adjustment compares ports
      // against XgG9.
      S0kM(targetLocation);
      AdjustOrthogonalSegment(targetLocation);
      if (Jgjt != null)
      {
        PointD current = cxou.Ux5E(XgG9);
        // The snap type is reported only when the placed location still equals the snapped
        // location. When a port target moved it, NotSnapped is reported.
        Jgjt.w0Za(location, new VVOM(current, current == snapResult.Location ? snapResult.KVOK() : nx2X.NotSnapped));
      }
    }

    private void AdjustOrthogonalSegment(PointD location)
    {
      if (!ngMG())
        return;

      bool fromTarget = Og8c;
      // Segment orientation alternates with each bend, so flipping the parity of the bend count
      // flips horizontal.
      bool horizontal = mgKs == (hgRn.Bends.Count % 2 == 1);
      YxZ2 port;
      int lastIndex;
      int previousIndex;
      if (!fromTarget)
      {
        port = hgRn.SourcePort;
        lastIndex = hgRn.Bends.Count - 1;
        previousIndex = hgRn.Bends.Count - 2;
      }
      else
      {
        port = hgRn.TargetPort;
        // When Og8c is set the edge grows from its target end, so bend 0 is the newest and bend 1
        // the one before it.
        lastIndex = 0;
        previousIndex = 1;
      }

      if (hgRn.Bends.Count > 0)
      {
        PointD previous;
        if (hgRn.Bends.Count > 1)
          previous = cxou.Ux5E(hgRn.Bends[previousIndex].Location);
        else
          previous = Xx6i.yxvw(port);

        // The newest bend is moved so that the segment from the previous point stays axis-parallel
        // while the free end follows location.
        if (horizontal)
          MoveBend(hgRn.Bends[lastIndex], new PointD(previous.X, location.Y));
        else
          MoveBend(hgRn.Bends[lastIndex], new PointD(location.X, previous.Y));
        return;
      }

      PointD portLocation = Xx6i.yxvw(port);
      if (horizontal)
      {
        // With no bends, a corner bend is inserted only when the port and XgG9 are not already
        // aligned on the relevant axis.
        if (portLocation.Y != XgG9.Y)
          CreateBend(new PointD(location.X, portLocation.Y));
      }
      else if (portLocation.X != XgG9.X)
      {
        CreateBend(new PointD(portLocation.X, location.Y));
      }
    }

    private void OnCancel(xV8z transition)
    {
      // agK6 is read before it is cleared, because the later callbacks must run only if a creation
      // was in progress.
      bool wasCreating = agK6;
      if (wasCreating)
      {
        q0ky(EgME());
        agK6 = false;
      }
      if (Jgjt != null)
      {
        Jgjt.C0Z8();
        // The IgBS handler is detached before Jgjt is dropped.
        Jgjt.DxqE(new EventHandler<QxOc>(IgBS));
        Jgjt = null;
      }
      kgKa.JV8S();
      Cleanup();
      if (wasCreating)
      {
        if (vgKn != null)
        {
          // On cancel vgKn gets null, while OnFinish passes it the created edge.
          vgKn.pVya(null);
          vgKn = null;
        }
        U0kL(EgME());
      }
      OnCanceled();
    }

    private void OnCreateBend(xV8z transition)
    {
      UpdateFromMouse();
      CreateBend(cxou.Ux5E(XgG9));
      HgB7.JVaO = NgBJ;
      OgMc();
    }

    [CanBeNull]
    protected virtual WxLX CreateBend(PointD location)
    {
      // No bend is created when TxaJ for hgRn yields FxmR.jxmG, and callers get null.
      if ((object)PxaH.TxaJ<PxmY>(hgRn) == (object)FxmR.jxmG)
        return null;
      if (Og8c)
        return BgRh.Q0o8(hgRn, location, 0);
      return BgRh.Q0o8(hgRn, location, hgRn.Bends.Count);
    }

    /// <summary>
    /// The pointer-driven update runs after the removal so that the remaining last segment is
    /// realigned.
    /// </summary>
    private void OnRemoveBend(xV8z transition)
    {
      RemoveLastBend();
      UpdateFromMouse();
    }

    private void RemoveLastBend()
    {
      if (hgRn.Bends.Count > 0)
      {
        // The bend removed is the newest one, at the front when Og8c is set, which mirrors
        // CreateBend.
        if (Og8c)
          BgRh.Remove(hgRn.Bends[0]);
        else
          BgRh.Remove(hgRn.Bends[hgRn.Bends.Count - 1]);
      }
    }

    private void MoveBend([Fxfb] WxLX bend, PointD location)
    {
      // Bends are only moved on hgRn itself. Any other owner raises ArgumentException.
      if ((object)bend.Owner == (object)hgRn)
      {
        BgRh.U0oa(bend, location);
        return;
      }
      throw new ArgumentException("The bends does not belong to the dummy edge.", "bend");
    }

    private void OnFinish(xV8z transition)
    {
      R0kd(EgME());
      HgBw();
      // A final UpdateTarget runs before the edge is built, then the location is recomputed
      // against the target when GgRH and cgRk are both set.
      UpdateTarget(kgKa.h());
      if (GgRH != null && cgRk != null)
      {
        PointD location = GgMq(cgRk, new PointD?(kgKa.h()));
        S0kM(location);
        AdjustOrthogonalSegment(location);
      }

      agK6 = false;
      if (ngMG())
      {
        if (Og8c)
        {
          // A newest bend lying within 0.001 of XgG9 adds no corner, so it is dropped before u04l
          // processes the edge.
          if (hgRn.Bends.Count > 0 && cxou.Ux5E(hgRn.Bends[0].Location).MxyZ(cxou.Ux5E(XgG9), 0.001))
            RemoveLastBend();
        }
        else if (hgRn.Bends.Count > 0 && cxou.Ux5E(hgRn.Bends[hgRn.Bends.Count - 1].Location).MxyZ(cxou.Ux5E(XgG9), 0.001))
        {
          RemoveLastBend();
        }
        Mxm9.XxmN.u04l(QgM9(), BgRh, hgRn);
      }

      txO9 edge = lSog();
      if (vgKn != null)
      {
        vgKn.pVya(edge);
        vgKn = null;
      }
      agK6 = false;
      if (Jgjt != null)
      {
        Jgjt.k0Zj(kgKa.h(), true);
        Jgjt.DxqE(new EventHandler<QxOc>(IgBS));
        Jgjt = null;
      }
      kgKa.JV8S();
      // The P0CE notification is raised only when lSog produced an edge.
      if (edge != null)
        P0CE(new c3SV(edge, null, null, null, null));
      Cleanup();
      M0kf(EgME());
    }

    private void Cleanup()
    {
      JgjI = null;
      HgBw();
      HgB7.JVaO = null;
      agK6 = false;
      if (Jg8P != null)
        Jg8P.e();
      GgRH = null;
      cgRk = null;
      Dgjp = null;
      dgBy();
      // UgKv gets a fresh nxtG only when it still shows YgKl, and any other graph is left in
      // place.
      if (UgKv != null && (object)UgKv.Graph == (object)YgKl)
        UgKv.Graph = new nxtG();
      OgMc();
    }
  }

  #endregion
}
