using System;
using System.Collections.Generic;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;

namespace zxGs
{
  /// <summary>
  /// Renderer implementation for class <see cref="BridgeEdgeStyle"/>. 
  /// Also provides a handle to change <see cref="BridgeEdgeStyle.Height"/> interactively.
  /// </summary>
  /// <seealso cref="BridgeEdgeStyle"/>
  public class Igwm : PathBasedEdgeStyleRenderer<BridgeEdgeStyle>
  {
    // temp. points in context space
    private readonly PxrR _p1 = new PxrR(0, 0);
    private readonly PxrR _p2 = new PxrR(0, 0);
    private readonly PxrR _q1 = new PxrR(0, 0);
    private readonly PxrR _q2 = new PxrR(0, 0);

    /// <summary>
    /// Computes the points of the bridge before the base class updates its context values.
    /// </summary>
    protected override void t0Sm()
    {
      // The bridge points must be current before the base class builds its path from them, so this
      // call has to come first.
      UpdateGeneratingPoints();
      base.t0Sm();
    }

    private void UpdateGeneratingPoints()
    {
      cxou.Jxoz(_p1, Xx6i.yxvw(Edge.SourcePort));
      cxou.Jxoz(_p2, Xx6i.yxvw(Edge.TargetPort));

      double fanLength = GetFanLength();
      double height = GetHeight();
      
      // A fan length between 0 and 1 is treated as a fraction of the edge; anything outside that
      // range is an absolute length along the edge direction.
      bool drawBridge = fanLength < 0 || fanLength > 1;
      
      // edge vector
      double x = _p2.X - _p1.X, y = _p2.Y - _p1.Y;
      double length = Math.Sqrt(x * x + y * y);
      // For a zero-length edge the direction stays (0, 0), so the offset is zero and the bridge
      // collapses onto the port location instead of dividing by zero.
      double dirX = length > 0 ? x / length : x;
      double dirY = length > 0 ? y / length : y;
      // orthogonal vector with length of 'height'
      double orthoX = dirY * height; 
      double orthoY = -dirX * height;

      // calculate cut points
      // an absolute fan length is limited to half the edge length, a relative one to half the edge.
      double fanLengthFactor = drawBridge ? Math.Max(0, Math.Min(fanLength, length * 1 / 2)) : Math.Max(0, Math.Min(fanLength, 1) / 2);
      
      // In the relative case this is the offset from the source to the point at fanLengthFactor
      // along the edge, so both branches yield a vector from the source.
      double c1X = drawBridge ? dirX * fanLengthFactor : (1 - fanLengthFactor) * _p1.X + fanLengthFactor * _p2.X - _p1.X;
      double c1Y = drawBridge ? dirY * fanLengthFactor : (1 - fanLengthFactor) * _p1.Y + fanLengthFactor * _p2.Y - _p1.Y;
      
      cxou.Yx5W(_q1, _p1.X + c1X + orthoX, _p1.Y + c1Y + orthoY);
      // The target cut point mirrors the source one, so the raised part stays centred between the
      // ports.
      cxou.Yx5W(_q2, _p2.X - c1X + orthoX, _p2.Y - c1Y + orthoY);
    }

    /// <summary>
    /// Returns the height of the bridge.
    /// </summary>
    /// <returns>The distance of the bridge from the connecting line.</returns>
    protected virtual double GetHeight()
    {
      return AgPm.Height;
    }

    /// <summary>
    /// Returns the length of the fan.
    /// </summary>
    /// <returns>
    /// The portion of the connecting edge that is included in the fan's shape.
    /// </returns>
    protected virtual double GetFanLength()
    {
      return AgPm.FanLength;
    }

    /// <summary>
    /// Tests whether the edge is visible in the passed rectangle.
    /// </summary>
    /// <param name="context">Current context.</param>
    /// <param name="rectangle">Rectangle to test in world coordinates</param>
    /// <returns>
    /// Whether the edge is visible in the passed rectangle
    /// </returns>
    public override bool IsVisible(rxOl context, RectD rectangle)
    {
      System.Windows.Media.Pen pen = GetPen();
      if (pen == null)
      {
        return false;
      }

      YxZ2 sourcePort = Edge.SourcePort;
      YxZ2 targetPort = Edge.TargetPort;
      // Edges that start and end at the same port or owner use the base test rather than the
      // bridge segments.
      if (sourcePort == targetPort || sourcePort.Owner == targetPort.Owner)
      {
        // special treatment for self loops because arrows can't be clipped
        return base.IsVisible(context, rectangle);
      }

      // test rect containment first
      rectangle = rectangle.Hxri(pen.Thickness);
      if (rectangle.ExrU(Xx6i.yxvw(sourcePort), 0))
      {
        return true;
      }
      if (rectangle.ExrU(Xx6i.yxvw(targetPort), 0))
      {
        return true;
      }

      // test visibility according to new values
      UpdateGeneratingPoints();
      if (mxor.Kxo7(rectangle, _q1))
      {
        return true;
      }
      if (mxor.Kxo7(rectangle, _q2))
      {
        return true;
      }
      // The path is tested as three segments: source to first cut point, across the bridge, and
      // second cut point to target.
      if (mxor.Gxos(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, _p1.X, _p1.Y, _q1.X, _q1.Y))
      {
        return true;
      }
      if (mxor.Gxos(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, _q1.X, _q1.Y, _q2.X, _q2.Y))
      {
        return true;
      }
      return mxor.Gxos(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, _q2.X, _q2.Y, _p2.X, _p2.Y);
    }

    /// <summary>Provides a handle for the bridge height and further services.</summary>
    /// <param name="type">The type to lookup.</param>
    /// <returns>
    /// An implementation for the given type, otherwise whatever the base implementation returns.
    /// </returns>
    public override object Lookup(Type type)
    {
      if (type == typeof(PxmY))
      {
        return EVUp.wVUX;
      }

      // The height handle is offered only when the style allows it; otherwise the request falls
      // through to the base lookup.
      if (type == typeof(Rxmr) && AgPm != null && AgPm.ProvideHeightHandle)
      {
        return new HeightHandleProvider(Edge, AgPm, this);
      }

      if (type == typeof(fxDz))
      {
        return P37E.f37c;
      }

      if (type == typeof(TxDp))
      {
        return x37w.c37x;
      }

      return base.Lookup(type);
    }

    protected override System.Windows.Media.Pen GetPen()
    {
      return AgPm.Pen;
    }

    public override int O04Q()
    {
      // Matches the three straight segments of the path built below.
      return 3;
    }

    protected override dxfu e0JC()
    {
      // Four points: source port, two raised cut points and target port.
      dxfu path = new dxfu(4);
      path.kxde(_p1);
      path.LineTo(_q1);
      path.LineTo(_q2);
      path.LineTo(_p2);
      return path;
    }

    /// <summary>
    /// Returns the center of the bridge, where the height handle is placed.
    /// </summary>
    private jxy3 GetHandleLocation()
    {
      // The midpoint between the two raised cut points, so it moves along with the height.
      return new PointD(_q1.X + (_q2.X - _q1.X) * 0.5, _q1.Y + (_q2.Y - _q1.Y) * 0.5);
    }

    /// <summary>
    /// Determines the height of the <see cref="BridgeEdgeStyle"/>.
    /// </summary>
    /// <param name="newLocation">the new handle location</param>
    private void SetHeight(PointD newLocation)
    {
      double x1 = _p1.X;
      double y1 = _p1.Y;
      double x2 = _p2.X;
      double y2 = _p2.Y;

      double x = x2 - x1;
      double y = y2 - y1;
      double centerX = x1 + x / 2d;
      double centerY = y1 + y / 2d;

      // The cross product with the edge vector gives the signed perpendicular distance of the
      // handle from the edge centre once divided by the edge length.
      double cross = y * (newLocation.X - centerX) - x * (newLocation.Y - centerY);
      double L = Math.Sqrt(x * x + y * y);

      // A zero-length edge has no defined side, so the height falls back to 0.
      if (L > 0)
      {
        cross /= L;
      }
      else
      {
        cross = 0;
      }

      // Example: for an edge from (0,0) to (10,0) and a handle at (5,-4), the cross product is 40,
      // the length 10, so the height becomes 4.
      AgPm.Height = cross;
    }

    public override p3Ts? u049(double ratio)
    {
      if (agPY != null)
      {
        return agPY.LxdN(ratio);
      }
      return default(p3Ts?);
    }

    public override p3Ts? u049(int segmentIndex, double ratio)
    {
      if (agPY != null)
      {
        return agPY.nxd1(segmentIndex, ratio);
      }
      return default(p3Ts?);
    }

    protected override Wx5L q0Jq()
    {
      return AgPm.TargetArrow;
    }

    protected override Wx5L z0JO()
    {
      return AgPm.SourceArrow;
    }

    /// <summary>
    /// A handle provider that allows modifying the height of the <see cref="BridgeEdgeStyle"/>.
    /// </summary>
    /// <seealso cref="BridgeEdgeStyle.Height"/>
    private sealed class HeightHandleProvider : Rxmr, sxO6, Gx5F
    {
      private readonly txO9 edge;
      private readonly BridgeEdgeStyle style;
      /// <summary>
      /// The renderer is shared, so every access below first sets its style and edge back to this
      /// provider's own before using cached points.
      /// </summary>
      private readonly Igwm settingRenderer;
      private double oldHeight;

      public HeightHandleProvider(txO9 edge, BridgeEdgeStyle style, Igwm settingRenderer)
      {
        this.edge = edge;
        this.style = style;
        this.settingRenderer = settingRenderer;
      }

      public IEnumerable<sxO6> V04y(ex9E context)
      {
        return new pxhZ<sxO6>(this);
      }

      /// <summary>
      /// Returns the current location of the handle.
      /// </summary>
      public jxy3 Location
      {
        get
        {
          // determine style context data
          settingRenderer.AgPm = style;
          settingRenderer.Edge = edge;
          settingRenderer.t0Sm();
          return settingRenderer.GetHandleLocation();
        }
      }

      public nxHS Type
      {
        get { return nxHS.Border; }
      }

      /// <summary>Returns the cursor for the handle.</summary>
      public System.Windows.Input.Cursor Cursor
      {
        get { return System.Windows.Input.Cursors.Hand; }
      }

      public void e0Z9(f3bg context)
      {
      }

      /// <summary>
      /// Initializes dragging and captures the current height.
      /// </summary>
      public void InitializeDrag(ex9E context)
      {
        // Saved here so that undo can restore the height from before the drag.
        oldHeight = style.Height;
      }

      /// <summary>
      /// Handles dragging.
      /// Adjusts the style's height according to the new location.
      /// </summary>
      public void HandleMove(ex9E context, PointD originalLocation, PointD newLocation)
      {
        // determine style context data
        settingRenderer.AgPm = style;
        settingRenderer.Edge = edge;
        // The ports can move between events, so the generating points are recomputed before the
        // height is derived from the pointer.
        settingRenderer.t0Sm();
        settingRenderer.SetHeight(newLocation);
      }

      /// <summary>
      /// Sets the height according to the original handle location.
      /// </summary>
      public void CancelDrag(ex9E context, PointD originalLocation)
      {
        // determine style context data
        settingRenderer.AgPm = style;
        settingRenderer.Edge = edge;
        settingRenderer.t0Sm();
        // restore original location
        settingRenderer.SetHeight(originalLocation);
      }

      /// <summary>
      /// Registers an undoable change of the height.
      /// </summary>
      public void DragFinished(ex9E context, PointD originalLocation, PointD newLocation)
      {
        ox6I graph = Xx6i.hx62(context);
        if (graph != null)
        {
          // The final height is captured now, so redo sets this value even if the style changes
          // again later.
          double newHeight = style.Height;
          // Undo restores the height saved at drag start; redo reapplies the height at drag end.
          // Nothing is recorded if no graph is found.
          Xx6i.sx6h(graph, "BridgeHeightChanged", "BridgeHeightChanged",
            new Action(RestoreHeight),
            new Action(() => style.Height = newHeight));
        }
      }

      private void RestoreHeight()
      {
        style.Height = oldHeight;
      }
    }
  }
}
