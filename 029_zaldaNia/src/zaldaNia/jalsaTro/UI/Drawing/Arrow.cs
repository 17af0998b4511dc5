using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using IPoint = zaldaNia.Canvas.Geometry.IPoint;
using Point = System.Windows.Point;

namespace zaldaNia.jalsaTro.UI.Drawing {
  /// <summary>
  /// A simple container class that stores an arrow geometry in its anchor with a specific stroke pen and fill brush.
  /// </summary>
  public abstract class Arrow : IPaintable, IBoundsProvider {
    /// <summary>
    /// A shared instance of an <see cref="Arrow"/> that represents a "no arrow".
    /// </summary>
    public static readonly Arrow NoArrow = new NullArrowShape();

    /// <summary>
    /// Creates a new instance of <see cref="Arrow"/> with the specified <see cref="IPoint"/> as anchor.
    /// </summary>
    /// <param name="type">the type of the arrow</param>
    /// <param name="anchor">the anchor of the arrow</param>
    /// <param name="direction">the direction of the arrow</param>
    /// <param name="pen">the pen that will be used to draw the arrow</param>
    /// <param name="brush">the brush that will be used to fill the arrow</param>
    /// <returns>a proper instance of an <see cref="Arrow"/> representing the specified type</returns>
    public static Arrow Create(ArrowType type, IPoint anchor, IPoint direction, Pen pen, Brush brush) {
      // Maps an arrow type to a shape. ArrowType.Default and any unknown value both fall through
      // to the standard polygon arrow.
      switch (type) {
        case ArrowType.None:
          return NoArrow;
        case ArrowType.Circle:
          return new Circle(anchor, direction, pen, brush);
        case ArrowType.Cross:
          return new Cross(anchor, direction, pen);
        case ArrowType.Simple:
          // Local arrow coordinates point along +x with the tip at (0,0), so shapes extend toward
          // negative x behind the anchor. The float argument is the arrow's length at scale 1.
          return new PolylineArrowShape(
            type,
            anchor,
            direction,
            new[] {
                      new Point(-5, -5),
                      new Point(0, 0),
                      new Point(-5, 5)
                  },
            0.0f,
            pen
            );
        case ArrowType.Triangle:
          // The closing vertex repeats the first one. The figure is also marked closed, so the
          // outline has no gap.
          return new PolygonArrowShape(
            type,
            anchor,
            direction,
            new[] {
                      new Point(-5, -5),
                      new Point(0, 0),
                      new Point(-5, 5),
                      new Point(-5, -5)
                  },
            5.0f,
            pen,
            brush
            );
        // Tip at the origin with a total extent of 10 units back. The length of 5 reaches the
        // middle of the diamond.
        case ArrowType.Diamond:
          return new PolygonArrowShape(
            type,
            anchor,
            direction,
            new[] {
                      new Point(0, 0),
                      new Point(-5, -3),
                      new Point(-10, 0),
                      new Point(-5, 3)
                  },
            5.0f,
            pen,
            brush
            );
        // Inner notch at x = -3 gives the short arrow its barbed shape. Its length of 3 matches
        // that notch.
        case ArrowType.Short:
          return new PolygonArrowShape(
            type,
            anchor,
            direction,
            new[] {
                      new Point(0, 0),
                      new Point(-5, -5),
                      new Point(-3, 0),
                      new Point(-5, 5)
                  },
            3.0f,
            pen,
            brush
            );
        // The notch at x = -5 equals this arrow's length of 5.
        case ArrowType.Default:
        default:
          return new PolygonArrowShape(
            type,
            anchor,
            direction,
            new[] {
                      new Point(0, 0),
                      new Point(-10, -5),
                      new Point(-5, 0),
                      new Point(-10, 5)
                  },
            5.0f,
            pen,
            brush
            );
      }
    }

    /// <summary>
    /// Defaults to 1.0 in the constructor. It multiplies both the painted geometry and Length.
    /// </summary>
    private double scale;

    /// <summary>
    /// The anchor of this arrow.
    /// </summary>
    protected readonly IPoint anchor;

    /// <summary>
    /// The direction of this arrow.
    /// </summary>
    protected readonly IPoint direction;

    /// <summary>
    /// The length of the arrow.
    /// </summary>
    private readonly double length;

    /// <summary>
    /// Gets the internally used scaling factor.
    /// </summary>
    public double Scale
    {
      get { return this.scale; }
      set { this.scale = value; }
    }

    /// <summary>
    /// Gets the length of the arrow based on the scaling factor set.
    /// </summary>
    public double Length {
      // Example: a base length of 5 at Scale 2 gives a length of 10.
      get { return this.length * this.scale; }
    }

    /// <summary>
    /// Gets the direction of this arrow.
    /// </summary>
    public IPoint Direction {
      get { return this.direction; }
    }

    /// <summary>
    /// Gets the anchor of this arrow.
    /// </summary>
    public IPoint Anchor {
      get { return this.anchor; }
    }

    /// <summary>
    /// Creates a new Arrow with the specified anchor.
    /// </summary>
    /// <param name="anchor">an IPoint, defining the transformation of this Arrow</param>
    /// <param name="direction">the direction the Arrow is pointing to</param>
    /// <param name="length">length of the arrow based on scaling 1.0</param>
    protected Arrow(IPoint anchor, IPoint direction, double length) {
      this.scale = 1.0;
      this.anchor = anchor;
      this.direction = direction;
      this.length = length;
    }


    /// <summary>
    /// Paints the arrow with the specified drawing context.
    /// </summary>
    /// <param name="g">the <see cref="DrawingContext"/> used for painting this arrow</param>
    /// <param name="ctx">the context that specifies the environment this arrow is painted in</param>
    public abstract void Paint(DrawingContext g, IPaintContext ctx);

    /// <summary>
    /// Lets code inside the assembly identify the arrow kind even for wrapped or null arrows.
    /// </summary>
    internal abstract ArrowType GetArrowType();

    /// <summary>
    /// Gets or sets the pen used to draw the outline of this arrow.
    /// </summary>
    public abstract Pen Pen {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the brush used to fill the area defined by this arrow.
    /// </summary>
    public abstract Brush Brush {
      get;
      set;
    }

    /// <summary>
    /// Gets the bounds of this path scaled with <see cref="Scale"/> and
    /// extended by <see cref="Pen"/> if necessary.
    /// </summary>
    /// <param name="ctx">the context that specifies the environment this painter is painted in</param>
    /// <returns>
    /// the bounds of the geometry of this painter.
    /// It will be extended by the stroke <see cref="Pen"/> if needed.
    /// </returns>
    /// <seealso cref="Scale"/>
    public abstract RectD GetBounds(ICanvasContext ctx);

    /// <summary>
    /// Creates an instance of <see cref="Arrow"/>, which paints itself
    /// using the <code>IPaintable</code> passed into it.
    /// </summary>
    /// <param name="anchor">the anchor of the arrow</param>
    /// <param name="direction">the direction of the arrow, usually (1|0)</param>
    /// <param name="length">the length of the arrow</param>
    /// <param name="arrow">the painter used to paint the arrow</param>
    /// <param name="bounds">the bounds used to calculate the bounds of the arrow</param>
    /// <returns>a new Arrow</returns>
    public static Arrow Create(
      IPoint anchor,
      IPoint direction,
      double length,
      IPaintable arrow,
      IBoundsProvider bounds
      ) {
      // The wrapper always reports ArrowType.Default, whatever the painter draws.
      return new WrappedArrowShape(ArrowType.Default, anchor, direction, length, arrow, bounds);
    }

    #region Inner Types

    #region NullArrowShape

    /// <summary>
    /// An arrow that does not paint anything.
    /// </summary>
    private class NullArrowShape : Arrow {
      /// <summary>
      /// Base constructor.
      /// </summary>
      public NullArrowShape() : base(ImmutablePoint.Origin, ImmutablePoint.Origin, 0) {
      }

      /// <inheritdoc/>
      public override void Paint(DrawingContext g, IPaintContext ctx) {

      }

      /// <inheritdoc/>
      public override Pen Pen {
        // Null pen and brush signal that nothing is drawn. Setters are ignored so the shared
        // NoArrow cannot be altered.
        get { return null; }
        set {

        }
      }

      /// <inheritdoc/>
      public override Brush Brush {
        get { return null; }
        set {

        }
      }

      /// <inheritdoc/>
      public override RectD GetBounds(ICanvasContext ctx) {
        // Empty bounds keep the no-arrow out of any bounds union.
        return RectD.Empty;
      }


      /// <inheritdoc/>
      internal override ArrowType GetArrowType() {
        return ArrowType.None;
      }
    }
    #endregion

    #region WrappedArrowShape

    /// <summary>
    /// Custom arrow based using a painter and a bounds provider.
    /// </summary>
    private class WrappedArrowShape : Arrow {
      private readonly ArrowType type;
      private readonly IPaintable paintable;
      private readonly IBoundsProvider bounds;

      /// <summary>
      /// Base constructor.
      /// </summary>
      /// <param name="type">the type of this arrow</param>
      /// <param name="anchor">the anchor to use</param>
      /// <param name="direction">the direction to use</param>
      /// <param name="length">the length to use</param>
      /// <param name="paintable">the painter to use</param>
      /// <param name="bounds">the bounds provider to use</param>
      public WrappedArrowShape(
        ArrowType type,
        IPoint anchor,
        IPoint direction,
        double length,
        IPaintable paintable,
        IBoundsProvider bounds
        ) : base(anchor, direction, length) {
        this.type = type;
        this.paintable = paintable;
        this.bounds = bounds;
      }

      /// <inheritdoc/>
      public override void Paint(DrawingContext g, IPaintContext ctx) {
        // Rotation plus scale matrix built from direction (dx, dy). It maps local +x onto
        // direction and moves the origin to the anchor. Direction is taken as given, so a non-unit
        // direction also scales the arrow.
        float s = (float) this.Scale;
        var transform = new MatrixTransform(
            this.direction.X * s,
            this.direction.Y * s,
            -this.direction.Y * s,
            this.direction.X * s,
            this.anchor.X,
            this.anchor.Y
            );
        // Pop is in finally so the transform stack stays balanced even if the painter throws.
        try {
          g.PushTransform(transform);
          this.paintable.Paint(g, ctx);
        }
        finally {
          g.Pop();
        }
      }

      /// <inheritdoc/>
      public override Pen Pen {
        // Pen and brush belong to the wrapped painter. This wrapper exposes none and ignores
        // assignments.
        get { return null; }
        set {

        }
      }

      /// <inheritdoc/>
      public override Brush Brush {
        get { return null; }
        set {

        }
      }

      /// <inheritdoc/>
      public override RectD GetBounds(ICanvasContext ctx) {
        // transform the original bounds of the arrow
        float s = (float) this.Scale;
        // Same matrix as in Paint, so the bounds follow the painted geometry. TransformBounds
        // returns the axis-aligned box of the rotated rectangle.
        var transform = new Matrix2D(
            this.direction.X * s,
            this.direction.Y * s,
            -this.direction.Y * s,
            this.direction.X * s,
            this.anchor.X,
            this.anchor.Y
            );

        return this.bounds.GetBounds(ctx).TransformBounds(transform);
      }


      /// <inheritdoc/>
      internal override ArrowType GetArrowType() {
        return this.type;
      }
    }

    #endregion

    #region Path based arrows

    private class PolylineArrowShape : TransformedArrowShape {
      private readonly RectD outline;
      private readonly ArrowType type;
      private readonly System.Windows.Media.StreamGeometry arrowPath = new System.Windows.Media.StreamGeometry();
      private Pen stroke;
      public PolylineArrowShape(ArrowType type, IPoint anchor, IPoint direction,
        Point[] controlPoints,
        double length,
        Pen stroke) : base(anchor, direction, length) {
        // Open polyline with no fill and no closing. Each segment is stroked with smooth joins.
        using (StreamGeometryContext ggClip = arrowPath.Open()) {
          ggClip.BeginFigure(controlPoints[0], false, false);
          for (int i = 1; i < controlPoints.Length; i++) {
            Point point = controlPoints[i];
            ggClip.LineTo(point, true, true);
          }
        }

        // Frozen so the shared geometry is immutable and cheap to render.
        arrowPath.Freeze();
        // Bounds are taken in local coordinates including the stroke at construction time. Later
        // Pen changes do not update them.
        this.outline = (RectD) arrowPath.GetRenderBounds(stroke, 0.1, ToleranceType.Absolute);
        this.type = type;
        this.stroke = stroke;
      }

      /// <inheritdoc/>
      protected override void PaintContent(DrawingContext g) {
        // A polyline has no fill, so a null stroke leaves nothing to draw.
        if (stroke != null)
          g.DrawGeometry(null, stroke, arrowPath);
      }

      /// <inheritdoc/>
      public override Brush Brush {
        get { return null; }
        set {

        }
      }


      /// <inheritdoc/>
      public override Pen Pen {
        get { return this.stroke; }
        set { this.stroke = value; }
      }

      /// <inheritdoc/>
      public override RectD GetBounds(ICanvasContext ctx) {
        // Uses the cached local outline, which is transformed each call because anchor and
        // direction may move.
        float s = (float) this.scale;
        var transform = new Matrix2D(
            this.direction.X * s,
            this.direction.Y * s,
            -this.direction.Y * s,
            this.direction.X * s,
            this.anchor.X,
            this.anchor.Y
            );

        return this.outline.TransformBounds(transform);
      }


      /// <inheritdoc/>
      internal override ArrowType GetArrowType() {
        return this.type;
      }
    }
    private class PolygonArrowShape : TransformedArrowShape {
      private readonly System.Windows.Media.StreamGeometry arrowPath = new System.Windows.Media.StreamGeometry();
      private readonly RectD outline;
      private readonly ArrowType type;
      protected Pen pen;
      protected Brush brush;
      public PolygonArrowShape(ArrowType type, IPoint anchor, IPoint direction,
        Point[] controlPoints,
        double length,
        Pen stroke, Brush brush) : base(anchor, direction, length) {
        using (StreamGeometryContext ggClip = arrowPath.Open()) {
          // The figure is always fillable, so a brush assigned later still fills it.
          ggClip.BeginFigure(controlPoints[0], isFilled: true, isClosed: true);
          for (int i = 1; i < controlPoints.Length; i++) {
            Point point = controlPoints[i];
            ggClip.LineTo(point, isStroked: true, isSmoothJoin: true);
          }
        }

        arrowPath.Freeze();
        // The outline is captured with the construction-time pen. Replacing Pen later leaves these
        // bounds unchanged.
        this.outline = (RectD) arrowPath.GetRenderBounds(stroke, 0.1, ToleranceType.Absolute);
        this.type = type;
        this.pen = stroke;
        this.brush = brush;
      }

      /// <inheritdoc/>
      protected override void PaintContent(DrawingContext g) {
        // With a brush, a null pen still fills without stroking. With neither, nothing is drawn.
        if (brush != null)
          g.DrawGeometry(brush, pen, arrowPath);
        else if (pen != null)
          g.DrawGeometry(null, pen, arrowPath);
      }

      /// <inheritdoc/>
      public override Brush Brush {
        get { return brush; }
        set {
          brush = value;
        }
      }

      /// <inheritdoc/>
      public override Pen Pen {
        get { return this.pen; }
        set { this.pen = value; }
      }

      /// <inheritdoc/>
      public override RectD GetBounds(ICanvasContext ctx) {
        float s = (float) this.scale;
        var transform = new Matrix2D(
            this.direction.X * s,
            this.direction.Y * s,
            -this.direction.Y * s,
            this.direction.X * s,
            this.anchor.X,
            this.anchor.Y
            );

        return this.outline.TransformBounds(transform);
      }


      /// <inheritdoc/>
      internal override ArrowType GetArrowType() {
        return this.type;
      }
    }
    private abstract class TransformedArrowShape : Arrow {
      protected abstract void PaintContent(DrawingContext g);
      public TransformedArrowShape(IPoint anchor, IPoint direction, double length) : base(anchor, direction, length) {
      }

      /// <inheritdoc/>
      public override void Paint(DrawingContext g, IPaintContext ctx) {
        // PushTransform sits inside try, so if building the matrix throws first, Pop in finally
        // runs without a matching push.
        try {
          float s = (float) this.scale;
          var transform = new MatrixTransform(
              this.direction.X * s,
              this.direction.Y * s,
              -this.direction.Y * s,
              this.direction.X * s,
              this.anchor.X,
              this.anchor.Y
              );

          g.PushTransform(transform);
          PaintContent(g);
        }
        finally {
          g.Pop();
        }
      }
    }
    #endregion

    #region Circle

    /// <summary>
    /// An arrow that is painted as a dot.
    /// </summary>
    private class Circle : Arrow {
      private const double BASE_DIAMETER = 6.0;
      private Pen stroke;
      private Brush brush;

      /// <summary>
      /// Base constructor.
      /// </summary>
      /// <param name="anchor">the anchor of this arrow</param>
      /// <param name="direction">the direction of the arrow</param>
      public Circle(IPoint anchor, IPoint direction, Pen stroke, Brush brush) : base(anchor, direction, 3.0) {
        this.stroke = stroke;
        this.brush = brush;
      }

      /// <inheritdoc/>
      public override void Paint(DrawingContext g, IPaintContext ctx) {
        // The radius is shifted back along direction so the circle ends at the anchor instead of
        // being centered on it. Example: at Scale 1 the diameter is 6 and the center sits 3 units
        // behind the anchor.
        float diameter = (float) (BASE_DIAMETER * Scale);
        float rad = diameter * 0.5f;
        var x = (float) (anchor.X - (direction.X * rad + rad));
        var y = (float) (anchor.Y - (direction.Y * rad + rad));

        // The computed top-left is converted back to the center because DrawEllipse takes a center
        // and radii.
        if (brush != null)
          g.DrawEllipse(brush, stroke, new Point(x + diameter * 0.5, y + diameter * 0.5), diameter * 0.5, diameter * 0.5);
        else if (stroke != null)
          g.DrawEllipse(null, stroke, new Point(x + diameter * 0.5, y + diameter * 0.5), diameter * 0.5, diameter * 0.5);
      }

      /// <inheritdoc/>
      public override Brush Brush {
        get { return brush; }
        set {
          brush = value;
        }
      }

      /// <inheritdoc/>
      public override Pen Pen {
        get { return stroke; }
        set {
          stroke = value;
        }
      }

      /// <inheritdoc/>
      public override RectD GetBounds(ICanvasContext ctx) {
        // A square of twice the diameter around the anchor. This encloses the circle wherever it
        // sits along direction.
        double diameter = BASE_DIAMETER * Scale;
        return new RectD(anchor.X - diameter, anchor.Y - diameter, diameter * 2, diameter * 2);
      }


      /// <inheritdoc/>
      internal override ArrowType GetArrowType() {
        return ArrowType.Circle;
      }
    }
    #endregion

    #region Cross

    /// <summary>
    /// An arrow that is painted as a cross with its lines intersecting inside the circumference
    /// of a small circle.
    /// </summary>
    private class Cross : Arrow {
      private const double BASE_DIAMETER = 5.0;
      private Pen stroke;

      /// <summary>
      /// Base constructor.
      /// </summary>
      /// <param name="anchor">the anchor of this arrow</param>
      /// <param name="direction">the direction of the arrow</param>
      public Cross(IPoint anchor, IPoint direction, Pen stroke) : base(anchor, direction, 0.0) {
        this.stroke = stroke;
      }

      /// <inheritdoc/>
      public override void Paint(DrawingContext g, IPaintContext ctx) {
        if (stroke != null) {
          double x = anchor.X;
          double y = anchor.Y;

          // Arm endpoints are at anchor ± (±d·dir ± d·normal). The two diagonals therefore cross
          // at the anchor, each reaching d·√2 along its diagonal.
          double d = BASE_DIAMETER * Scale;
          double dx = direction.X;
          double dy = direction.Y;
          g.DrawLine(stroke, new Point((float) (x + (-dx + dy) * d), (float) (y + (-dy - dx) * d)), new Point((float) (x + (+dx - dy) * d), (float) (y + (+dy + dx) * d)));
          g.DrawLine(stroke, new Point((float) (x + (+dx + dy) * d), (float) (y + (+dy - dx) * d)), new Point((float) (x + (-dx - dy) * d), (float) (y + (-dy + dx) * d)));
        }
      }



      /// <inheritdoc/>
      public override Brush Brush {
        get { return null; }
        set {

        }
      }

      /// <inheritdoc/>
      public override Pen Pen {
        get { return stroke; }
        set {
          stroke = value;
        }
      }

      /// <inheritdoc/>
      public override RectD GetBounds(ICanvasContext ctx) {
        // Half-width of d·(|dx|+|dy|), which covers the arm tips for any direction.
        double diameter = BASE_DIAMETER * Scale * (System.Math.Abs(direction.X) + System.Math.Abs(direction.Y));
        return new RectD(anchor.X - diameter, anchor.Y - diameter, diameter * 2, diameter * 2);
      }


      /// <inheritdoc/>
      internal override ArrowType GetArrowType() {
        return ArrowType.Cross;
      }
    }

    #endregion
    #endregion
  }
}
