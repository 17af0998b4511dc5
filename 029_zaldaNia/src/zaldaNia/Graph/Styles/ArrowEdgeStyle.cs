using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// An edge style implementation that produces arrow shaped decorations for an edge's source or target. 
  /// </summary>
  /// <remarks>
  /// <para>
  /// The parameters <see cref="ArrowEdgeStyle.Shape"/>, <see cref="ArrowEdgeStyle.Angle"/>, <see cref="ArrowEdgeStyle.Thickness"/>,
  /// and <see cref="ArrowEdgeStyle.ShaftRatio"/> influence the shape of the decoration.
  /// The rendering is delegated to an <see cref="ArrowNodeStyle"/>.
  /// </para>
  /// </remarks>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class ArrowEdgeStyle : IEdgeStyle, ICloneable
  {
    /// <summary>
    /// Holds the renderer instance used for rendering this style's visualization.
    /// </summary>
    private readonly NodeStyleEdgeRenderer renderer;

    private double sourceCrop;

    private double targetCrop;

    private ArrowStyleShape shape;

    private double angle;

    private double shaftRatio;

    private double thickness;

    private Pen pen;

    private Brush brush;

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrowEdgeStyle"/> class.
    /// </summary>
    public ArrowEdgeStyle()
      : this(new DefaultRenderer())
    {
    }

    /// <summary>
    /// Every public instance gets its own renderer, so the context that SetContext stores is never
    /// shared between two edge styles built through the default constructor.
    /// </summary>
    private ArrowEdgeStyle([Preserve] DefaultRenderer arrowEdgeRenderer)
    {
      renderer = arrowEdgeRenderer;
      // initialize style properties
      Shape = ArrowStyleShape.Arrow;
      // The default angle of PI / 4 makes tan(angle) equal 1, so a default arrow's head length is
      // half the thickness, which is 5 for the default thickness of 10.
      Angle = System.Math.PI / 4;
      ShaftRatio = 1.0 / 3;
      Pen = Pens.Black;
      Brush = Brushes.White;

      // Thickness is the height of the delegated node style's arrow. GetShaftSize and the
      // enlargement in IsVisible both derive from it.
      Thickness = 10;
      // Both ends are cropped by the same 3 units unless the caller sets them separately.
      SourceCropping = TargetCropping = 3;
    }

    /// <summary>
    /// Gets or sets the source cropping.
    /// </summary>
    /// <value>The source cropping.</value>
    [DefaultValue(3.0)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double SourceCropping {
      get { return sourceCrop; }
      set { sourceCrop = value; }
    }

    /// <summary>
    /// Gets or sets the target cropping.
    /// </summary>
    /// <value>The target cropping.</value>
    [DefaultValue(3.0)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double TargetCropping {
      get { return targetCrop; }
      set { targetCrop = value; }
    }

    /// <summary>
    /// Gets or sets an enum value representing the shape of the decoration.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(ArrowStyleShape.Arrow)]
    public ArrowStyleShape Shape {
      get { return shape; }
      set { shape = value; }
    }

    /// <summary>
    /// Gets or sets the angle in radians that is applied to the decoration.
    /// </summary>
    [DefaultValue(0.5 * System.Math.PI / 2)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double Angle {
      get { return angle; }
      set { angle = value; }
    }

    /// <summary>
    /// Gets or sets the ratio of the shaft of the decoration. Valid values range from 0.0 to 1.0.
    /// </summary>
    [DefaultValue(1.0 / 3)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double ShaftRatio {
      get { return shaftRatio; }
      set { shaftRatio = value; }
    }

    /// <summary>
    /// Gets or sets the size of the arrow decoration orthogonal to the respective edge end's line.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(10.0)]
    public double Thickness {
      get { return thickness; }
      set { thickness = value; }
    }

    /// <summary>
    /// Gets the used pen.
    /// </summary>
    [Lookup]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(typeof(DefaultPaint), "System.Drawing.Pens.Black")]
    public Pen Pen {
      get { return pen; }
      set { pen = value; }
    }

    /// <summary>
    /// Gets the used filling brush.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(typeof(DefaultPaint), "System.Drawing.Brushes.White")]
    [Lookup]
    public Brush Brush {
      get { return brush; }
      set { brush = value; }
    }

    /// <summary>
    /// Provides the visualization of the arrow.
    /// </summary>
    public IEdgeStyleRenderer Renderer {
      get { return renderer; }
    }

    /// <summary>
    /// Returns a copy of this ArrowEdgeStyle instance.
    /// </summary>
    public virtual object Clone()
    {
      // The copy is shallow. It shares the renderer, and with it the delegated ArrowNodeStyle,
      // with the original. This works only because SetContext copies the current style's values
      // into the shared node style before each use.
      return MemberwiseClone();
    }

    /// <summary>
    /// Sets certain look up properties for arrow node styles.
    /// </summary>
    /// <param name="style">The style to be updated.</param>
    /// <param name="renderer">The renderer to be updated</param>
    internal void SetLookupForArrowNodeStyle(ArrowNodeStyle style, ArrowEdgeStyle.DefaultRenderer renderer)
    {
      // This pushes every visual parameter onto the shared node style on each call. A property
      // that is added here but not copied would keep the value left by whichever edge style used
      // the renderer last.
      style.Shape = Shape;
      style.Pen = Pen;
      style.Brush = Brush;
      style.Angle = Angle;
      style.ShaftRatio = ShaftRatio;

      // The crop and size values go into renderer fields rather than the node style, because they
      // describe the edge ends and not the arrow shape.
      renderer.myArrowSourceCrop = SourceCropping;
      renderer.myArrowTargetCrop = TargetCropping;
      renderer.myArrowSize = Thickness;
      // The shaft size must be recomputed on every call, since it depends on Shape, Angle and
      // Thickness, and any of these may have changed since the last call.
      renderer.myShaftSize = GetShaftSize();
    }

    /// <summary>
    /// Calculates the shaft size with respect to the shape and angle.
    /// </summary>
    /// <returns>the shaft size.</returns>
    private double GetShaftSize()
    {
      ArrowStyleShape s = Shape;
      // Abs makes a negative angle give the same shaft size as the matching positive one. Near PI
      // / 2 the tangent grows without bound.
      double tanAngle = System.Math.Tan(System.Math.Abs(Angle));

      switch (s) {
        case ArrowStyleShape.DoubleArrow:
          // A double arrow has a head at both ends, so its length is twice the single head. At the
          // defaults this is 2 * (1 * 10 * 0.5) = 10.
          return 2 * (tanAngle * Thickness * 0.5);
        case ArrowStyleShape.Trapezoid:
        case ArrowStyleShape.Parallelogram:
              // Trapezoids and parallelograms have slanted sides rather than a head, so their size
              // along the edge is taken to be the full thickness and the angle is ignored.
              return Thickness;
        default:
            // For a single head the length is tan(angle) * Thickness / 2. At the defaults this is
            // 1 * 10 * 0.5 = 5.
            return tanAngle * Thickness * 0.5;
      }
    }

    /// <summary>
    /// A renderer class for arrow edge styles which delegates work to <see cref="ArrowNodeStyle"/>.
    /// </summary>
    internal sealed class DefaultRenderer : NodeStyleEdgeRenderer, IVisibilityTestable
    {
      /// <summary>
      /// These fields hold per-call state. The renderer is shared by clones, so this state is only
      /// valid until the next call to SetContext.
      /// </summary>
      private IEdge edge;
      private ArrowEdgeStyle arrowEdgeStyle;

      public DefaultRenderer()
        : base(new ArrowNodeStyle())
      {
      }

      protected override void SetContext(IEdge edge, IEdgeStyle styleProxy)
      {
        this.edge = edge;
        // The cast throws if the renderer is handed any style other than an ArrowEdgeStyle.
        arrowEdgeStyle = (ArrowEdgeStyle) styleProxy;
        // The lookup values must be copied before the base call, so that the base renderer sees
        // this style's shape and sizes rather than stale ones.
        arrowEdgeStyle.SetLookupForArrowNodeStyle((ArrowNodeStyle) NodeStyle, this);
        base.SetContext(edge, styleProxy);
      }

      /// <summary>
      /// Gets a <see cref="IVisibilityTestable"/> instance.
      /// </summary>
      /// <param name="context">The edge.</param>
      /// <param name="style">The style that has this renderer instance assigned to it.</param>
      /// <returns><see cref="IVisibilityTestable"/> instance that can be used to test visibility.</returns>
      public override IVisibilityTestable GetVisibilityTestable(IEdge context, IEdgeStyle style)
      {
        // SetContext is needed here because IsVisible reads edge and arrowEdgeStyle, which would
        // otherwise be left from an earlier call.
        SetContext(context, style);
        return this;
      }

      public override bool IsVisible(ICanvasContext context, RectD rectangle)
      {
        IPort sourcePort = edge.SourcePort;
        IPort targetPort = edge.TargetPort;
        //Enlargen the rectangle with respect to the arrow and line thickness.
        rectangle = rectangle.GetEnlarged(
          (arrowEdgeStyle.Thickness +
          (arrowEdgeStyle.Pen != null ? arrowEdgeStyle.Pen.Thickness : 0))
          / 2);
        // A source port inside the grown rectangle is enough to count as visible, which avoids the
        // segment test.
        PointD p = sourcePort.GetLocation();
        if (rectangle.Contains(p, 0)) {
          return true;
        }
        // When both ends share one port, the segment has zero length, and a port outside the
        // rectangle means nothing of the edge is inside it.
        if (sourcePort == targetPort) {
          return false;
        }
        double px = p.X;
        double py = p.Y;
        double rx = rectangle.X;
        double ry = rectangle.Y;
        double rw = rectangle.Width;
        double rh = rectangle.Height;

        PointD q = targetPort.GetLocation();
        double qx = q.X;
        double qy = q.Y;
        // Only the straight segment between the two port locations is tested. Because the
        // rectangle was grown by half the arrow thickness plus half the pen width, the width of
        // the drawn arrow is still taken into account.
        return GeometryUtil.Intersects(rx, ry, rw, rh, px, py, qx, qy);
      }
    }
  }
}
