/*
 * Draws each edge as a quadratic Bézier arc between its source and target port locations, bulging
 * perpendicular to the chord by an amount taken from the style, and lets the user drag that bulge.
 * Configure caches the port locations and a scaled height factor in renderer fields, and
 * CreatePath, GetTangent, the midpoint getters and SetHeightFromPoint read only those cached
 * values, so Configure must run first for the current edge. ArcEdgeStyle holds the pen, height,
 * ratio flag and handle switch. The nested handle re-binds the renderer to its edge and style
 * before each use and writes dragged positions back into Height.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using IPoint = zaldaNia.Canvas.Geometry.IPoint;

namespace zaldaNia.jalsaTro.UI.Drawing {

  /// <summary>
  /// An edge style renderer that draws an arc for each edge that it gets assigned to.
  /// </summary>
  public class ArcEdgeRenderer : PathBasedEdgeStyleRenderer<IArrowEdgeStyle> {
    /// <summary>
    /// Scale applied to the chord's perpendicular (dy, -dx) to place the quadratic control point.
    /// It is 2·Height divided by the chord length when Ratio is false, and 2·Height itself when
    /// Ratio is true.
    /// </summary>
    private double heightFactor;
    private readonly zaldaNia.Canvas.Geometry.Point sourceLocation = new zaldaNia.Canvas.Geometry.Point(0.0, 0.0);
    private readonly zaldaNia.Canvas.Geometry.Point targetLocation = new zaldaNia.Canvas.Geometry.Point(0.0, 0.0);
    protected override void Configure() {
      this.InnerConfigure();
      base.Configure();
    }
    private void InnerConfigure() {
      this.sourceLocation.Set(this.item.SourcePort.Location);
      this.targetLocation.Set(this.item.TargetPort.Location);
      double x1 = this.sourceLocation.X;
      double y1 = this.sourceLocation.Y;
      double x2 = this.targetLocation.X;
      double y2 = this.targetLocation.Y;
      double dx = x2 - x1;
      double dy = y2 - y1;
      // A quadratic at t = 0.5 lies halfway between the chord midpoint and the control point.
      // Doubling here therefore puts the arc's apex exactly Height away from the chord.
      this.heightFactor = this.style.Height * 2.0;
      // Without Ratio, Height is an absolute distance. For a chord from (0,0) to (100,0) with
      // Height 10, heightFactor = 20 / 100 = 0.2, so the control point is (50,-20) and the apex is
      // (50,-10). With Ratio, Height 0.1 gives the same arc.
      if (!this.style.Ratio) {
        double quotient = System.Math.Sqrt(dx * dx + dy * dy);
        if (quotient > 0.0) {
          this.heightFactor /= quotient;
        } else {
          this.heightFactor = 0.0;
        }
      }
    }
    public virtual double GetArcHeight() {
      return this.style.Height;
    }
    /// <summary>
    /// Cheap sufficient tests run first: endpoints, apex and inner control points inside the
    /// inflated clip. If none hits, it falls back to a bounding-box intersection. A null pen
    /// reports the edge as invisible.
    /// </summary>
    public override bool IsVisible(RectD clip, ICanvasContext ctx) {
      Pen pen = this.GetPen();
      if (pen == null) {
        return false;
      }
      IEdge edge = this.item;
      IPort fromPort = edge.SourcePort;
      IPort toPort = edge.TargetPort;
      // Edges whose ends share a port or an owner use the base test instead of the arc geometry.
      if (fromPort == toPort) {
        return base.IsVisible(clip, ctx);
      }
      if (fromPort.Owner == toPort.Owner) {
        return base.IsVisible(clip, ctx);
      }
      // Inflating by the pen thickness counts strokes whose centerline lies just outside the clip.
      clip = clip.Inflate(pen.Thickness);
      IPoint sourcePortLocation = fromPort.Location;
      double sourceX = sourcePortLocation.X;
      double sourceY = sourcePortLocation.Y;
      if (clip.Contains(new PointD(sourceX, sourceY))) {
        return true;
      }
      IPoint targetPortLocation = toPort.Location;
      double targetX = targetPortLocation.X;
      double targetY = targetPortLocation.Y;
      if (clip.Contains(new PointD(targetX, targetY))) {
        return true;
      }
      // This can run without a prior Configure for this edge, so the cached endpoints and factor
      // are refreshed before the apex is read.
      this.InnerConfigure();
      if (clip.Contains(new PointD(this.GetMidpointX(), this.GetMidpointY()))) {
        return true;
      }
      double sdx = targetX - sourceX;
      double sdy = targetY - sourceY;
      double h = this.heightFactor;
      // The quadratic control point is the chord midpoint plus (dy, -dx)·heightFactor, the same
      // formula CreatePath uses.
      double cpx = sourceX + sdx * 0.5 + sdy * h;
      double cpy = sourceY + sdy * 0.5 - sdx * h;
      // Degree elevation to a cubic: each inner control point is one third of an endpoint plus two
      // thirds of the quadratic control point.
      double p1x = sourceX * 0.33333333 + cpx * 0.66666666;
      double p1y = sourceY * 0.33333333 + cpy * 0.66666666;
      double p2x = targetX * 0.33333333 + cpx * 0.66666666;
      double p2y = targetY * 0.33333333 + cpy * 0.66666666;
      if (clip.Contains(new PointD(p1x, p1y))) {
        return true;
      }
      if (clip.Contains(new PointD(p2x, p2y))) {
        return true;
      }
      // The curve lies inside the convex hull of its four cubic control points. Their bounding box
      // therefore encloses the arc, and intersecting it with the clip cannot miss a visible arc.
      double xmin = System.Math.Min(System.Math.Min(sourceX, p1x), System.Math.Min(p2x, targetX));
      double ymin = System.Math.Min(System.Math.Min(sourceY, p1y), System.Math.Min(p2y, targetY));
      double xmax = System.Math.Max(System.Math.Max(sourceX, p1x), System.Math.Max(p2x, targetX));
      double ymax = System.Math.Max(System.Math.Max(sourceY, p1y), System.Math.Max(p2y, targetY));
      return clip.Intersects(new RectD(xmin, ymin, xmax - xmin, ymax - ymin));
    }
    public override object Lookup(Type type) {
      if (type == typeof(IEdgeSegmentLocator)) {
        return HandleInputModes.a;
      }
      // The height handle is offered only for an ArcEdgeStyle with ProvideHeightHandle set,
      // because SetHeightFromPoint can write Height only on that type.
      if (type == typeof(IHandleSource) && this.style is ArcEdgeStyle && ((ArcEdgeStyle) this.style).ProvideHeightHandle) {
        return new ArcEdgeRenderer.ArcHeightHandle(this.item, this.style, this);
      }
      return base.Lookup(type);
    }
    public virtual bool UsesRatio() {
      return this.style.Ratio;
    }
    protected override Pen GetPen() {
      return this.style.Pen;
    }
    /// <summary>
    /// Returns the x of the apex, the curve point at t = 0.5: the chord midpoint plus half the
    /// control-point offset. It reads cached fields, so Configure must have run for the current
    /// edge. In the (0,0)-(100,0) example it returns 50.
    /// </summary>
    internal double GetMidpointX() {
      double sourcex = this.sourceLocation.X;
      double sourcey = this.sourceLocation.Y;
      double targetx = this.targetLocation.X;
      double targety = this.targetLocation.Y;
      double dx = targetx - sourcex;
      double dy = targety - sourcey;
      double h = this.heightFactor * 0.5;
      double cpx = sourcex + dx * 0.5 + dy * h;
      return cpx;
    }
    /// <summary>
    /// Uses the same construction as GetMidpointX; the -dx term gives -10 in that example.
    /// </summary>
    internal double GetMidpointY() {
      double sourcex = this.sourceLocation.X;
      double sourcey = this.sourceLocation.Y;
      double targetx = this.targetLocation.X;
      double targety = this.targetLocation.Y;
      double dx = targetx - sourcex;
      double dy = targety - sourcey;
      double h = this.heightFactor * 0.5;
      double cpy = sourcey + dy * 0.5 - dx * h;
      return cpy;
    }
    /// <summary>
    /// Inverts the apex computation, turning a dragged point into the Height whose apex lies at the
    /// same perpendicular distance from the chord. It returns false and changes nothing for other
    /// style types.
    /// </summary>
    internal bool SetHeightFromPoint(double newX, double newY) {
      if (this.style is ArcEdgeStyle) {
        double sourcex = this.sourceLocation.X;
        double sourcey = this.sourceLocation.Y;
        double targetx = this.targetLocation.X;
        double targety = this.targetLocation.Y;
        double dx = targetx - sourcex;
        double dy = targety - sourcey;
        double cpx = sourcex + dx * 0.5;
        double cpy = sourcey + dy * 0.5;
        // This is the dot product of the offset from the chord midpoint with (dy, -dx), which
        // equals the signed distance times the chord length. For the point (50,-10) on chord
        // (0,0)-(100,0) it is 1000.
        double height = dy * (newX - cpx) - dx * (newY - cpy);
        // With Ratio, the value is divided by the squared chord length to give a fraction (1000 /
        // 10000 = 0.1). Otherwise it is divided by the chord length to give a distance (1000 / 100
        // = 10). A zero chord yields 0.
        if (this.style.Ratio) {
          double quotient = dx * dx + dy * dy;
          if (quotient > 0) {
            height /= quotient;
          } else {
            height = 0;
          }
        } else {
          double quotient = System.Math.Sqrt(dx * dx + dy * dy);
          if (quotient > 0) {
            height /= quotient;
          } else {
            height = 0;
          }
        }
        ((ArcEdgeStyle) this.style).Height = height;
        return true;
      }
      return false;
    }
    /// <summary>
    /// Evaluates the uncropped arc at ratio, where 0 is the source and 1 the target. It elevates
    /// the arc to a cubic and applies de Casteljau's construction, and it always reports success.
    /// </summary>
    public override bool GetTangent(double ratio, out PointD p, out PointD tangent) {
      double oneMinusT = 1 - ratio;
      double sourcex = this.sourceLocation.X;
      double sourcey = this.sourceLocation.Y;
      double targetx = this.targetLocation.X;
      double targety = this.targetLocation.Y;
      double dx = targetx - sourcex;
      double dy = targety - sourcey;
      double h = this.heightFactor;
      double cpx = sourcex + dx * 0.5 + dy * h;
      double cpy = sourcey + dy * 0.5 - dx * h;
      double p11x = sourcex * 0.3333333 + cpx * 0.66666666;
      double p11y = sourcey * 0.3333333 + cpy * 0.66666666;
      double p12x = targetx * 0.3333333 + cpx * 0.66666666;
      double p12y = targety * 0.3333333 + cpy * 0.66666666;
      // evaluate the cubic bezier curve at ratio and the derivative as well
      double v11xn = sourcex * oneMinusT + p11x * ratio;
      double v11yn = sourcey * oneMinusT + p11y * ratio;
      double v12xn = p11x * oneMinusT + p12x * ratio;
      double v12yn = p11y * oneMinusT + p12y * ratio;
      double v21xn = p12x * oneMinusT + targetx * ratio;
      double v21yn = p12y * oneMinusT + targety * ratio;
      double v21x = v11xn * oneMinusT + v12xn * ratio;
      double v21y = v11yn * oneMinusT + v12yn * ratio;
      double v22x = v12xn * oneMinusT + v21xn * ratio;
      double v22y = v12yn * oneMinusT + v21yn * ratio;
      double qx = v21x * oneMinusT + v22x * ratio;
      double qy = v21y * oneMinusT + v22y * ratio;
      p = new PointD(qx, qy);
      // The tangent is the last construction segment, one third of the true derivative, and it is
      // not normalized. At ratio 0 it points from the source toward the first inner control point.
      tangent = new PointD(v22x - v21x, v22y - v21y);
      return true;
    }

    /// <summary>
    /// segmentIndex is ignored because the arc is one segment. Here ratio is measured along the
    /// cropped path after it is flattened to a polyline, not along the raw curve used by the other
    /// overload.
    /// </summary>
    public override bool GetTangent(int segmentIndex, double ratio, out PointD p, out PointD tangent) {
      GeometryPath path = this.CreatePath();
      this.CropPath(ref path);
      path = path.Flatten(2.0);
      return path.GetTangent(ratio, out p, out tangent);
    }
    /// <summary>
    /// The curve is turned into line segments with tolerance 1.0 before the base cropping receives
    /// it.
    /// </summary>
    protected override void CropPath(ref GeometryPath pathToCrop) {
      pathToCrop = pathToCrop.Flatten(1.0);
      base.CropPath(ref pathToCrop);
    }
    public override int GetSegmentCount() {
      return 1;
    }

    protected override bool AddBridges {
      get {
        return false;
      }
    }

    /// <summary>
    /// Builds a move to the source and one quadratic segment through the cached control point to
    /// the target, matching GetSegmentCount.
    /// </summary>
    protected override GeometryPath CreatePath() {
      GeometryPath path = new GeometryPath(5);
      double sourcex = this.sourceLocation.X;
      double sourcey = this.sourceLocation.Y;
      double targetx = this.targetLocation.X;
      double targety = this.targetLocation.Y;
      double dx = targetx - sourcex;
      double dy = targety - sourcey;
      double h = this.heightFactor;
      double cpx = sourcex + dx * 0.5 + dy * h;
      double cpy = sourcey + dy * 0.5 - dx * h;
      path.MoveTo(sourcex, sourcey);
      path.QuadTo(cpx, cpy, targetx, targety);
      return path;
    }

    protected override IArrowStyle GetTargetArrow() {
      return this.style.TargetArrow;
    }
    protected override IArrowStyle GetSourceArrow() {
      return this.style.SourceArrow;
    }
    /// <summary>
    /// A single drag handle at the arc's apex. It acts as its own handle source, handle and live
    /// location point.
    /// </summary>
    private class ArcHeightHandle : IHandleSource, IHandle, IPoint {
      private readonly IEdge edge;
      private readonly IArrowEdgeStyle style;
      private readonly ArcEdgeRenderer renderer;
      public ArcHeightHandle(IEdge edge, IArrowEdgeStyle style, ArcEdgeRenderer renderer) {

        this.edge = edge;
        this.style = style;
        this.renderer = renderer;
      }
      public ICollection<IHandle> GetHandles(IInputModeContext inputModeContext) {
        return new SingleItemCollection<IHandle>(this);
      }
      /// <summary>
      /// The renderer is re-bound and reconfigured on each read, so the result does not depend on
      /// which edge the renderer last configured. The position follows port moves and height
      /// changes.
      /// </summary>
      public double X {
        get {
          this.renderer.SetStyle(this.style);
          this.renderer.SetItem(this.edge);
          this.renderer.Configure();
          return this.renderer.GetMidpointX();
        }
      }
      public double Y {
        get {
          this.renderer.SetStyle(this.style);
          this.renderer.SetItem(this.edge);
          this.renderer.Configure();
          return this.renderer.GetMidpointY();
        }
      }

      public IPoint Location {
        get {
          return this;
        }
      }

      public HandleType Type {
        get {
          return HandleType.Warp;
        }
      }

      public Cursor Cursor {
        get {
          return Cursors.Hand;
        }
      }

      /// <summary>
      /// No setup is needed, because each move writes Height directly.
      /// </summary>
      public void InitializeDrag(IInputModeContext inputModeContext) {
      }

      /// <summary>
      /// Reconfiguring first makes the height be measured against the edge's current chord.
      /// </summary>
      public bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
        this.renderer.SetStyle(this.style);
        this.renderer.SetItem(this.edge);
        this.renderer.Configure();
        return this.renderer.SetHeightFromPoint(newLocation.X, newLocation.Y);
      }

      /// <summary>
      /// Feeds back the original location, which was the apex when the drag began. With unchanged
      /// ports this reproduces the starting Height.
      /// </summary>
      public void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation) {
        this.renderer.SetStyle(this.style);
        this.renderer.SetItem(this.edge);
        this.renderer.Configure();
        this.renderer.SetHeightFromPoint(originalLocation.X, originalLocation.Y);
      }

      public void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
      }
    }
  }


  /// <summary>
  /// An edge style that draws the edge using an arc.
  /// </summary>
  /// <seealso cref="ArcEdgeRenderer"/>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class ArcEdgeStyle : EdgeStyleBase, IArrowEdgeStyle {
    /// <summary>
    /// Backing field for <see cref="Height"/>.
    /// </summary>
    private double height;

    /// <summary>
    /// Determines whether or not the arc used to draw the edge will grow if the
    /// edge internally will be changed by geometric transformations.
    /// </summary>
    private bool ratio;

    /// <summary>
    /// Creates a new instance of <see cref="ArcEdgeStyle"/> using the
    /// <see cref="ArcEdgeRenderer"/>
    /// and the black pen to draw the edges.
    /// </summary>
    public ArcEdgeStyle() : this(new ArcEdgeRenderer(), Pens.Black, 0) {
    }

    /// <summary>
    /// Creates a new instance of <see cref="ArcEdgeStyle"/> using the
    /// given renderer and the
    /// black pen to draw the edges.
    /// </summary>
    /// <param name="styleRenderer">the renderer</param>
    /// <see cref="ArcEdgeRenderer"/>
    public ArcEdgeStyle(ArcEdgeRenderer styleRenderer) : this(styleRenderer, Pens.Black, 0) {
    }

    /// <summary>
    /// Creates a new instance of <see cref="ArcEdgeStyle"/> using the
    /// <see cref="ArcEdgeRenderer"/> and the specified pen to draw the edges.
    /// </summary>
    /// <param name="pen">the pen to use to draw the edges</param>
    /// <param name="height">the default height of the arc</param>
    public ArcEdgeStyle(Pen pen, double height) : this(new ArcEdgeRenderer(), pen, height) {
    }

    /// <summary>
    /// Backing field for <see cref="Pen"/>.
    /// </summary>
    private Pen pen = Pens.Black;

    /// <summary>
    /// Creates a new instance of <see cref="ArcEdgeStyle"/> using the given renderer and pen
    /// to draw the edges.
    /// </summary>
    /// <param name="styleRenderer">the renderer</param>
    /// <param name="pen">the pen to use to draw the edges</param>
    /// <param name="height">the height of this edge</param>
    /// <see cref="ArcEdgeRenderer"/>
    public ArcEdgeStyle(ArcEdgeRenderer styleRenderer, Pen pen, double height) : base(styleRenderer) {
      this.pen = pen;
      this.height = height;
      // This is set explicitly because the DefaultValue attribute does not initialize the
      // auto-property, which would otherwise start as false.
      this.ProvideHeightHandle = true;
    }

    /// <summary>
    /// Gets or sets the pen used to draw the edges.
    /// </summary>
    [DefaultValue(typeof(PenDefaults), "System.Drawing.Pens.Black")]
    public Pen Pen {
      get { return this.pen; }
      set { this.pen = value; }
    }

    /// <summary>
    /// Gets or sets the default height of the arc the next time it will be created.
    /// </summary>
    [DefaultValue(0)]
    public double Height {
      get { return this.height; }
      // Any value is accepted. Positive values bulge toward the (dy, -dx) side of the
      // source-to-target chord, negative values toward the other side, and 0 draws a straight
      // line.
      set { this.height = value; }
    }

    /// <summary>
    /// Gets or sets whether or not the arc grows if the edge is changed by geometric transformations.
    /// </summary>
    [DefaultValue(false)]
    public bool Ratio {
      get { return this.ratio; }
      // Chooses how the renderer reads Height: true makes it a multiple of the chord length, so
      // the arc scales with the port distance; false makes it a fixed distance.
      set { this.ratio = value; }
    }

    /// <summary>
    /// Gets or sets whether a handle for changing the height of the arc is provided.
    /// </summary>
    [DefaultValue(true)]
    public bool ProvideHeightHandle { get; set; }

    /// <inheritdoc/>
    public override Object Clone() {
      ArcEdgeStyle clone = (ArcEdgeStyle) base.Clone();
      return clone;
    }

    /// <inheritdoc/>
    public override void Install(ICanvasInstallContext context, IEdge item) {
      ((ArcEdgeRenderer) this.Renderer).Install(context, item);
    }
  }
}
