/*
 * Draws an edge as an arc, a quadratic curve from the source port to the target port whose control
 * point sits off the chord's midpoint, perpendicular to it. t0Sm caches both port locations and
 * heightFactor before the base class runs. The path, point lookup, visibility test and handle
 * position all read those cached fields, so they are stale until t0Sm or UpdateLocations runs
 * again. The nested HeightHandle lets the user drag the arc height. It rebinds the shared renderer
 * to its own edge and style on every access, and records an undo entry when the drag ends.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;

namespace zxGs
{
  /// <summary>
  /// Renderer implementation for <see cref="ArcEdgeStyle"/>s.
  /// </summary>
  public class qgPU : PathBasedEdgeStyleRenderer<ArcEdgeStyle>
  {
    /// <summary>
    /// Mutable points reused on every update to hold the port locations; the geometry methods below
    /// read them rather than the ports.
    /// </summary>
    private readonly PxrR sourceLocation = new PxrR(0, 0);
    private readonly PxrR targetLocation = new PxrR(0, 0);
    /// <summary>
    /// Scale applied to the chord's perpendicular (dy, -dx) to place the curve's control point; set
    /// only by UpdateLocations.
    /// </summary>
    private double heightFactor;

    protected override void t0Sm()
    {
      UpdateLocations();
      base.t0Sm();
    }

    private void UpdateLocations()
    {
      cxou.Jxoz(sourceLocation, Xx6i.yxvw(Edge.SourcePort));
      cxou.Jxoz(targetLocation, Xx6i.yxvw(Edge.TargetPort));
      double sourceX = sourceLocation.X;
      double sourceY = sourceLocation.Y;
      double targetX = targetLocation.X;
      double targetY = targetLocation.Y;

      double dx = targetX - sourceX;
      double dy = targetY - sourceY;

      // The doubling puts the curve's apex at Height, because a quadratic curve reaches only half
      // its control offset. With a fixed height and a chord of length 100, Height 10 gives a
      // factor of 0.2, a control offset of 20 and an apex 10 away. Otherwise Height is a fraction
      // of the chord length. A zero-length chord gives a factor of 0.
      heightFactor = AgPm.Height * 2.0;
      if (j0J5())
      {
        double length = Math.Sqrt(dx * dx + dy * dy);
        heightFactor = length > 0 ? heightFactor / length : 0;
      }
    }

    public virtual double eSpd()
    {
      return AgPm.Height;
    }


    /// <summary>
    /// Self-loops and edges between ports of the same owner fall back to the base test. The other
    /// tests run cheapest first: the ports, the arc's apex, the cubic control points, then the box
    /// around the control polygon. That box contains the whole curve, so the final test can only
    /// over-report visibility.
    /// </summary>
    public override bool IsVisible(rxOl context, RectD rectangle)
    {
      Pen pen = GetPen();
      if (pen == null)
      {
        return false;
      }

      YxZ2 pSourcePort = Edge.SourcePort;
      YxZ2 pTargetPort = Edge.TargetPort;
      if (pSourcePort == pTargetPort)
      {
        return base.IsVisible(context, rectangle);
      }
      else if (pSourcePort.Owner == pTargetPort.Owner)
      {
        return base.IsVisible(context, rectangle);
      }

      var thickness = pen.Thickness;
      // Grows the rectangle by the pen width, so a stroke whose centre line lies just outside
      // still counts.
      rectangle = rectangle.Hxri(thickness);
      if (rectangle.ExrU(Xx6i.yxvw(pSourcePort), 0))
      {
        return true;
      }

      if (rectangle.ExrU(Xx6i.yxvw(pTargetPort), 0))
      {
        return true;
      }

      // IsVisible may run without t0Sm, so the cached locations are refreshed here before the
      // handle and control points are derived.
      UpdateLocations();

      if (rectangle.ExrU(new PointD(GetHandleX(), GetHandleY()), 0))
      {
        return true;
      }

      double sourceX = sourceLocation.X;
      double sourceY = sourceLocation.Y;
      double targetX = targetLocation.X;
      double targetY = targetLocation.Y;

      double dx = targetX - sourceX;
      double dy = targetY - sourceY;
      double farX = sourceX + dx*.5 + dy*heightFactor; // ctrlFar
      double farY = sourceY + dy*.5 - dx*heightFactor; // ctrlFar

      // These are the control points of the cubic form of the same quadratic curve (1/3 endpoint +
      // 2/3 control), which gives four points to take bounds from.
      double nearSourceX = sourceX*.33333333 + farX*.66666666; // ctrlNear
      double nearSourceY = sourceY*.33333333 + farY*.66666666; // ctrlNear
      double nearTargetX = targetX*.33333333 + farX*.66666666; // ctrlNear
      double nearTargetY = targetY*.33333333 + farY*.66666666; // ctrlNear

      if (rectangle.ExrU(new PointD(nearSourceX, nearSourceY), 0))
      {
        return true;
      }

      if (rectangle.ExrU(new PointD(nearTargetX, nearTargetY), 0))
      {
        return true;
      }

      double x1 = Math.Min(Math.Min(sourceX, nearSourceX), Math.Min(nearTargetX, targetX));
      double y1 = Math.Min(Math.Min(sourceY, nearSourceY), Math.Min(nearTargetY, targetY));
      double x2 = Math.Max(Math.Max(sourceX, nearSourceX), Math.Max(nearTargetX, targetX));
      double y2 = Math.Max(Math.Max(sourceY, nearSourceY), Math.Max(nearTargetY, targetY));

      return rectangle.Pxrv(new RectD(x1, y1, x2 - x1, y2 - y1));
    }

    public override object Lookup(Type a)
    {
      if (a == typeof (PxmY))
      {
        return EVUp.wVUX;
      }
      else if (a == typeof (Rxmr))
      {
        // A height handle is offered only when a style is set and it asks for one; otherwise the
        // lookup falls through to the base.
        if (AgPm != null)
        {
          if (AgPm.ProvideHeightHandle)
          {
            return new HeightHandle(Edge, AgPm, this);
          }
        }
      }
      else if (a == typeof (fxDz))
      {
        return P37E.f37c;
      }
      else if (a == typeof (TxDp))
      {
        return x37w.c37x;
      }

      return base.Lookup(a);
    }

    public virtual bool j0J5()
    {
      return AgPm.FixedHeight;
    }

    protected override Pen GetPen()
    {
      return AgPm.Pen;
    }

    /// <summary>
    /// Returns the x-coordinate for the height handle.
    /// </summary>
    internal double GetHandleX()
    {
      double sourceX = sourceLocation.X;
      double sourceY = sourceLocation.Y;
      double targetX = targetLocation.X;
      double targetY = targetLocation.Y;

      double dx = targetX - sourceX;
      double dy = targetY - sourceY;

      double halfFactor = heightFactor*0.5;

      return sourceX + dx*0.5 + dy*halfFactor;
    }

    /// <summary>
    /// Returns the y-coordinate for the height handle.
    /// </summary>
    internal double GetHandleY()
    {
      double sourceX = sourceLocation.X;
      double sourceY = sourceLocation.Y;
      double targetX = targetLocation.X;
      double targetY = targetLocation.Y;

      double dx = targetX - sourceX;
      double dy = targetY - sourceY;

      double halfFactor = heightFactor*0.5;

      return sourceY + dy*0.5 - dx*halfFactor;
    }

    /// <summary>
    /// Sets the arc height value from the given co-ordinates.
    /// </summary>
    internal void SetHeightFromLocation(double a, double c)
    {
      if (AgPm == null)
      {
        return;
      }

      double sourceX = sourceLocation.X;
      double sourceY = sourceLocation.Y;

      double targetX = targetLocation.X;
      double targetY = targetLocation.Y;

      double dx = targetX - sourceX;
      double dy = targetY - sourceY;

      double centerX = sourceX + dx*0.5;
      double centerY = sourceY + dy*0.5;

      double h = dy*(a - centerX) - dx*(c - centerY);

      if (j0J5())
      {
        double sqrt = Math.Sqrt(dx*dx + dy*dy);
        h = sqrt > 0 ? h/sqrt : 0;
      }
      else
      {
        double squaredLength = dx*dx + dy*dy;
        h = squaredLength > 0 ? h/squaredLength : 0;
      }

      AgPm.Height = h;
    }

    /// <summary>
    /// Evaluates the cubic form of the arc at parameter a by de Casteljau's repeated interpolation.
    /// It returns the point and the unnormalized tangent between the last two interpolants. At a =
    /// 0 this gives the source point and the direction toward control1.
    /// </summary>
    public override p3Ts? u049(double a)
    {
      double num = 1.0 - a;

      double sourceX = sourceLocation.X;
      double sourceY = sourceLocation.Y;
      double targetX = targetLocation.X;
      double targetY = targetLocation.Y;

      double dx = targetX - sourceX;
      double dy = targetY - sourceY;
      double farX = sourceX + dx*0.5 + dy*heightFactor;
      double farY = sourceY + dy*0.5 - dx*heightFactor;

      double control1X = sourceX*0.3333333 + farX*0.66666666;
      double control1Y = sourceY*0.3333333 + farY*0.66666666;
      double control2X = targetX*0.3333333 + farX*0.66666666;
      double control2Y = targetY*0.3333333 + farY*0.66666666;

      double first1X = sourceX*num + control1X*a;
      double first1Y = sourceY*num + control1Y*a;
      double first2X = control1X*num + control2X*a;
      double first2Y = control1Y*num + control2Y*a;
      double first3X = control2X*num + targetX*a;
      double first3Y = control2Y*num + targetY*a;
      double second2X = first2X*num + first3X*a;
      double second2Y = first2Y*num + first3Y*a;
      double second1X = first1X*num + first2X*a;
      double second1Y = first1Y*num + first2Y*a;
      double pointX = second1X*num + second2X*a;
      double pointY = second1Y*num + second2Y*a;

      return new p3Ts(new PointD(pointX, pointY), new PointD(second2X - second1X, second2Y - second1Y));
    }

    public override p3Ts? u049(int a, double c)
    {
      // Builds the same path the base would draw and applies the same R0J4 adjustment, plus a
      // further PxdZ(2.0), before the lookup.
      dxfu b = e0JC();
      b = R0J4(b);
      b = b.PxdZ(2.0);
      return b.LxdN(c);
    }

    protected override dxfu R0J4(dxfu a)
    {
      a = a.PxdZ(1.0);
      return base.R0J4(a);
    }

    public override int O04Q()
    {
      return 1;
    }

    protected override bool x0JQ()
    {
      return false;
    }

    protected override dxfu e0JC()
    {
      // One move to the source and one curve segment through the far control point to the target;
      // its shape matches what u049 and IsVisible compute.
      dxfu path = new dxfu(3);
      double sourceX = sourceLocation.X;
      double sourceY = sourceLocation.Y;
      double targetX = targetLocation.X;
      double targetY = targetLocation.Y;

      double dx = targetX - sourceX;
      double dy = targetY - sourceY;
      double farX = sourceX + dx*0.5 + dy*heightFactor;
      double farY = sourceY + dy*0.5 - dx*heightFactor;

      path.Ixd0(sourceX, sourceY);
      path.Lxdd(farX, farY, targetX, targetY);
      return path;
    }

    protected override Wx5L q0Jq()
    {
      return AgPm.TargetArrow;
    }

    protected override Wx5L z0JO()
    {
      return AgPm.SourceArrow;
    }


    private sealed class HeightHandle : Rxmr, sxO6, Gx5F, jxy3
    {
      /// <summary>
      /// The handle keeps its own edge and style because the renderer is shared and may be bound to
      /// another edge when the handle is used.
      /// </summary>
      private readonly txO9 edge;
      private readonly ArcEdgeStyle style;
      private readonly qgPU renderer;
      private double initialHeight;


      public HeightHandle(txO9 c, ArcEdgeStyle d, qgPU e)
      {
        edge = c;
        style = d;
        renderer = e;
      }

      public IEnumerable<sxO6> V04y(ex9E c)
      {
        return new pxhZ<sxO6>(this);
      }

      public double X
      {
        get
        {
          // Rebinds and refreshes the renderer before each read, so the position reflects the
          // current ports and height.
          renderer.AgPm = style;
          renderer.Edge = edge;
          renderer.t0Sm();
          return renderer.GetHandleX();
        }
      }

      public double Y
      {
        get
        {
          renderer.AgPm = style;
          renderer.Edge = edge;
          renderer.t0Sm();
          return renderer.GetHandleY();
        }
      }

      public jxy3 Location
      {
        get { return this; }
      }

      public nxHS KSUI()
      {
        return nxHS.Ptd4;
      }

      public Cursor N0Z4()
      {
        return Cursors.Hand;
      }

      public void e0Z9(f3bg c)
      {
      }

      /// <summary>
      /// Saves the height so that CancelDrag and the undo entry can restore it.
      /// </summary>
      public void InitializeDrag(ex9E c)
      {
        initialHeight = style.Height;
      }

      public void HandleMove(ex9E c, PointD d, PointD e)
      {
        renderer.AgPm = style;
        renderer.Edge = edge;
        renderer.t0Sm();
        // Uses the new pointer location e; the height changes directly on every move.
        renderer.SetHeightFromLocation(e.X, e.Y);
      }

      public void CancelDrag(ex9E c, PointD d)
      {
        renderer.AgPm = style;
        renderer.Edge = edge;
        renderer.t0Sm();
        // Cancelling restores the height saved when the drag began, without creating
        // an undo entry.
        style.Height = initialHeight;
      }

      public void DragFinished(ex9E c, PointD d, PointD e)
      {
        // Without an undo engine, the height stays changed but no undo entry is recorded.
        // newHeight is captured when the drag ends, so redo reapplies the final value rather than
        // whatever the style holds later.
        ox6I pIUndoEngineS = Xx6i.hx62(c);
        if (pIUndoEngineS != null)
        {
          double newHeight = style.Height;
          Xx6i.sx6h(pIUndoEngineS, "ArcHeightChanged", "ArcHeightChanged", () => style.Height = initialHeight,
                 () => style.Height = newHeight);
        }
      }
    }
  }
}
