/*
 * Draws a node as an arrow, double arrow, notched arrow, trapezoid or parallelogram. The geometry
 * is built in a local frame where the shape points right and spans width by height. Each Get…
 * factory stores the node and style in shared fields and, for most of them, recomputes the
 * oriented size, crop and slant flag and rebuilds the shared path. It then returns this instance,
 * so a query works only for the node of the latest factory call. Hit tests, intersection and
 * visuals move between the local frame and the layout through one matrix. Visuals keep an
 * ArrowInfo snapshot so unchanged geometry is not rebuilt.
 */
using System;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// The renderer for <see cref="ArrowNodeStyle"/>.
  /// </summary>
  public class ArrowNodeRenderer : INodeStyleRenderer, IShapeGeometry, IBoundsProvider, IVisibilityTestable, IMarqueeTestable, ILookup, IHitTestable, IContext, IVisualCreator
  {
    /// The width of the render size.
    private double width;

    /// The height of the render size.
    private double height;

    /// The amount of crop.
    private double crop;

    /// Whether the angle is negative.
    private bool larger;

    /// <summary>
    /// Set by every factory method when the passed style is an ArrowNodeStyle; the geometry and
    /// paint getters read it through Style.
    /// </summary>
    private ArrowNodeStyle style;

    private INode node;

    [Preserve]
    protected ArrowNodeStyle Style {
      get { return style; }
      set { style = value; }
    }

    [Preserve]
    protected INode Node {
      get { return node; }
      set { node = value; }
    }

    [Preserve]
    public IRectangle Layout {
      get { return Node.Layout; }
    }

    /// <summary>
    /// Determines the shape of the arrow.
    /// </summary>
    protected virtual ArrowStyleShape GetShape()
    {
      // Subclasses can override these getters to supply other values; every geometry and paint
      // step reads shape, direction, angle, ratio, brush and pen only through them.
      return Style.Shape;
    }

    /// <summary>
    /// Determines the direction of the arrow.
    /// </summary>
    protected virtual ArrowNodeDirection GetDirection()
    {
      return Style.Direction;
    }

    /// <summary>
    /// Gets the angle.
    /// </summary>
    protected virtual double GetAngle()
    {
      return Style.Angle;
    }

    /// <summary>
    /// Gets the shaft ratio.
    /// </summary>
    protected virtual double GetShaftRatio()
    {
      return Style.ShaftRatio;
    }

    /// <summary>
    /// Gets the fill used for painting.
    /// </summary>
    [Lookup]
    protected virtual Brush GetBrush()
    {
      return Style.Brush;
    }

    /// <summary>
    /// Gets the pen used for painting.
    /// </summary>
    [Lookup]
    protected virtual Pen GetPen()
    {
      return Style.Pen;
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual IVisualCreator GetVisualCreator(INode node, INodeStyle style)
    {
      // Any style of another type gets the shared void instance, so this renderer only ever reads
      // ArrowNodeStyle values.
      var arrow = style as ArrowNodeStyle;
      if (arrow != null) {
        this.style = arrow;
        this.node = node;
        // The path, crop and size fields still describe whichever node was handled before, so they
        // must be recomputed before this instance is handed out.
        UpdateRenderParameters();
        return this;
      }
      return VoidVisualCreator.Instance;
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual IBoundsProvider GetBoundsProvider(INode node, INodeStyle style)
    {
      var arrow = style as ArrowNodeStyle;
      if (arrow != null) {
        this.style = arrow;
        this.node = node;
        UpdateRenderParameters();
        return this;
      }
      return VoidBoundsProvider.Instance;
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual IHitTestable GetHitTestable(INode node, INodeStyle style)
    {
      var arrow = style as ArrowNodeStyle;
      if (arrow != null) {
        this.style = arrow;
        this.node = node;
        UpdateRenderParameters();
        return this;
      }
      return VoidHitTestable.Instance;
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual IMarqueeTestable GetMarqueeTestable(INode node, INodeStyle style)
    {
      var arrow = style as ArrowNodeStyle;
      if (arrow != null) {
        this.style = arrow;
        this.node = node;
        UpdateRenderParameters();
        return this;
      }
      return VoidMarqueeTestable.Instance;
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual IVisibilityTestable GetVisibilityTestable(INode node, INodeStyle style)
    {
      var arrow = style as ArrowNodeStyle;
      if (arrow != null) {
        this.style = arrow;
        this.node = node;
        // No parameter update here, because IsVisible reads only the layout rectangle.
        return this;
      }
      return VoidVisibilityTestable.Instance;
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual IContext GetContext(INode node, INodeStyle style)
    {
      var arrow = style as ArrowNodeStyle;
      if (arrow != null) {
        this.style = arrow;
        this.node = node;
        return this;
      }
      return VoidContext.Instance;
    }

    public virtual IShapeGeometry GetShapeGeometry(INode node, INodeStyle style)
    {
      var arrow = style as ArrowNodeStyle;
      if (arrow != null) {
        this.style = arrow;
        this.node = node;
        UpdateRenderParameters();
        return this;
      }
      return VoidShapeGeometry.Instance;
    }

    /// <summary>
    /// Calculate the actual shaft size and dimension with respect to the shape, angle and direction of the arrow and the layout.
    /// </summary>
    protected virtual void UpdateRenderParameters()
    {
      // validate the size depending on the direction
      ArrowNodeDirection d = GetDirection();
      // The path is always built pointing right, so for Up and Down the layout's height becomes
      // the arrow's length. Example: a 40 by 100 layout pointing Up gives width 100 and height 40
      // before the quarter turn.
      IRectangle layout = Layout;
      switch (d) {
        case ArrowNodeDirection.Down:
        case ArrowNodeDirection.Up:
          width = layout.Height;
          height = layout.Width;
          break;
        case ArrowNodeDirection.Left:
        case ArrowNodeDirection.Right:
        default:
          width = layout.Width;
          height = layout.Height;
          break;
      }

      ArrowStyleShape s = GetShape();
      double a = GetAngle();
      // The angle is capped at a quarter turn. A negative angle is kept, down to minus a quarter
      // turn, only for a full-width shaft or for Parallelogram and Trapezoid. Any other negative
      // angle becomes 0, which gives a crop of 0 and so no slanted head.
      double angle = System.Math.Min(System.Math.PI / 2, a);
      if (angle < 0) {
        if (GetShaftRatio() >= 1 || s == ArrowStyleShape.Parallelogram || s == ArrowStyleShape.Trapezoid) {
          angle = System.Math.Max(-(System.Math.PI / 2), angle);
        } else {
          angle = 0;
        }
      }

      // A negative angle only moves the crop to the other end in UpdateShapePath; its size comes
      // from the absolute angle.
      this.larger = angle < 0;
      // Example: Arrow, angle π/4, width 100 and height 30 give tan 1, so crop = min(15, 100) =
      // 15.
      this.crop = GetCrop(s, angle, width, height);
      UpdateShapePath(path);
    }

    /// <summary>
    /// Gets crop with respect to the shape, angle, width and height.
    /// </summary>
    /// <param name="s">The shape of the arrow</param>
    /// <param name="angle">The angle of the shaft to the bounds</param>
    /// <param name="width">The width of the target bounds</param>
    /// <param name="height">The height of the target bounds</param>
    /// <returns>the crop of the specified arrow</returns>
    private static double GetCrop(ArrowStyleShape s, double angle, double width, double height)
    {
      // The absolute value makes negative angles yield the same crop length as positive ones. Each
      // case caps the crop so that slanted edges cannot pass each other: half the width for the
      // two heads of DoubleArrow and for Trapezoid's two sides, the full width otherwise.
      double tanAngle = System.Math.Tan(System.Math.Abs(angle));
      switch (s) {
        case ArrowStyleShape.Parallelogram:
          return System.Math.Min(tanAngle * height, width);
        case ArrowStyleShape.DoubleArrow:
          return System.Math.Min(tanAngle * height * 0.5, width * 0.5);
        case ArrowStyleShape.Trapezoid:
            return System.Math.Min(tanAngle * height, width * 0.5);
        default:
          return System.Math.Min(tanAngle * height * 0.5, width);
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual bool IsInBox(IInputModeContext context, RectD rectangle)
    {
      // The marquee goes into the local frame instead of the path going out. Only two corners are
      // mapped, which is enough because the matrix only mirrors, rotates by quarter turns and
      // translates, so the box stays axis-aligned.
      Matrix2D transformation = GetTransformationMatrix(new Matrix2D(), Layout, GetDirection(), GetShape());
      transformation.Invert();
      PointD tl = rectangle.TopLeft;
      tl = transformation.Transform(tl);
      PointD br = rectangle.BottomRight;
      br = transformation.Transform(br);
      return path.RectangleContains(new RectD(tl, br), context.HitTestRadius);
    }

    public virtual bool IsInPath(IInputModeContext context, GeneralPath path)
    {
      // This works the other way round: the local path is placed in world coordinates and tested
      // against the given path.
      GeneralPath transformedPath = this.path.CreateTransformedPath(GetTransformationMatrix(new Matrix2D(), Layout, GetDirection(), GetShape()));
      return path.IsVisible(transformedPath, context.HitTestRadius);
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual bool IsVisible(ICanvasContext context, RectD rectangle)
    {
      IRectangle layout = Layout;
      // Visibility uses the plain layout box, not the arrow outline.
      return rectangle.Intersects(new RectD(layout));
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual RectD GetBounds(ICanvasContext context)
    {
      return new RectD(Layout);
    }

    public virtual bool IsHit(IInputModeContext context, PointD p)
    {
      return IsIn(p, context.HitTestRadius);
    }

    public virtual PointD? FindIntersection(PointD p1, PointD p2)
    {
      Matrix2D transformation = GetTransformationMatrix(new Matrix2D(), Layout, GetDirection(), GetShape());
      Matrix2D inverse = transformation.Clone();
      inverse.Invert();
      p1 = inverse.Transform(p1);
      p2 = inverse.Transform(p2);
      // The precision scales with the node size. Example: a 200 by 50 layout gives a delta of
      // 0.005.
      double delta = 1 / System.Math.Max(Layout.Width, Layout.Height);
      double result = path.GetIntersection(p1, p2, delta);
      // An infinite result means the segment does not meet the outline. Otherwise the result is
      // the fraction along p1 to p2 in the local frame, and that point is mapped back.
      if (result >= double.PositiveInfinity) {
        return null;
      }
      PointD intersect = p1 + (p2 - p1) * result;
      return transformation.Transform(intersect);
    }

    public virtual bool IsInside(PointD p)
    {
      return IsIn(p, 0);
    }

    public virtual GeneralPath GetPath()
    {
      Matrix2D transformation = GetTransformationMatrix(new Matrix2D(), Layout, GetDirection(), GetShape());
      return path.CreateTransformedPath(transformation);
    }

    public virtual object Lookup(Type t)
    {
      // Any interface this instance implements is answered with the instance itself, after
      // refreshing its parameters; any other type gives null.
      if (t.IsInstanceOfType(this)) {
        UpdateRenderParameters();
        return this;
      }
      return null;
    }

    private bool IsIn(PointD p, double hitTestRadius)
    {
      Matrix2D transformation = GetTransformationMatrix(new Matrix2D(), Layout, GetDirection(), GetShape());
      transformation.Invert();
      p = transformation.Transform(p);
      // The point, moved into the local frame, counts as inside when either of the two path tests
      // passes within the hit-test radius.
      return path.Contains(p, hitTestRadius) || path.PathContains(p, hitTestRadius);
    }

    /// <summary>
    /// Creates the visual that represents this style's arrow shape.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <returns>A path containing the arrow shape.</returns>
    public virtual Visual CreateVisual(IRenderContext context)
    {
      IRectangle layout = Layout;

      Brush fillPaint = GetBrush();
      Pen pen = GetPen();

      // With no area or with neither pen nor brush there is nothing to draw, and null is returned.
      if (layout.Width > 0 && layout.Height > 0 && (pen != null || fillPaint != null)) {
        ArrowInfo renderInfo = new ArrowInfo();
        // The ratio is clamped to the range 0 to 1, so 1.5 draws as 1 and -0.2 draws as 0.
        double shaftRatio = System.Math.Max(0, System.Math.Min(1, GetShaftRatio()));
        ArrowNodeDirection dir = GetDirection();
        ArrowStyleShape s = GetShape();
        // The new ArrowInfo keeps its own Matrix2D, which UpdateVisual later overwrites in place.
        renderInfo.Update(new Matrix2D(), layout, crop, larger, shaftRatio, dir, s);

        // The geometry stays in local coordinates; position, rotation and mirroring come only from
        // the RenderTransform set below.
        var p = path.CreatePath(fillPaint, pen, null, FillMode.Always);
        p.AllowDrop = true;
        p.ClipToBounds = false;
        p.RenderTransform = new MatrixTransform((Matrix) GetTransformationMatrix(renderInfo.layoutTransformation, layout, dir, s));
        p.SetInfo(renderInfo);
        return p;
      }
      return null;
    }

    /// <summary>
    /// Updates the visual created with <see cref="CreateVisual"/> to reflect the new style.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="oldVisual">The visual instance used for painting the arrow shape.</param>
    /// <returns>A path containing the arrow shape.</returns>
    public virtual Visual UpdateVisual(IRenderContext context, Visual oldVisual)
    {
      var path = oldVisual as Path;
      if (path != null) {
        IRectangle layout = Layout;

        Brush fillPaint = GetBrush();
        Pen pen = GetPen();

        if (layout.Width > 0 && layout.Height > 0 && (pen != null || fillPaint != null)) {
          // A Path without an ArrowInfo attached falls through to CreateVisual at the end.
          ArrowInfo renderInfo = path.GetInfo<ArrowInfo>();
          if (renderInfo != null) {
            double shaftRatio = System.Math.Max(0, System.Math.Min(1, GetShaftRatio()));
            ArrowNodeDirection dir = GetDirection();
            ArrowStyleShape s = GetShape();
            // Geometry is rebuilt only when size, crop, slant, ratio, direction or shape differ. A
            // node that only moved keeps its path and only gets the new transform.
            if (renderInfo.ParametersChanged(layout, crop, larger, shaftRatio, dir, s)) {
              this.path.UpdatePath(path, fillPaint, pen, null, FillMode.Always);
              renderInfo.Update(renderInfo.layoutTransformation, layout, crop, larger, shaftRatio, dir, s);
            } else {
              path.Fill = fillPaint;
              path.SetPen(pen);
            }
            ((MatrixTransform) path.RenderTransform).Matrix = (Matrix) GetTransformationMatrix(renderInfo.layoutTransformation, layout, dir, s);
            return path;
          }
        } else {
          // A degenerate layout or missing paint removes the visual, matching CreateVisual.
          return null;
        }
      }
      // Reached when the old visual is not a Path or carries no ArrowInfo.
      return CreateVisual(context);
    }

    /// <summary>
    /// Updates the shape path.
    /// </summary>
    /// <param name="path">The path to update.</param>
    private void UpdateShapePath(GeneralPath path)
    {
      // Coordinates run from 0 to w along the arrow and from 0 to h across it, with the head on
      // the right. Example: w 100, h 30, ratio 1/3 and crop 15 give shaftWidth 10 and cropY 10.
      // Without the slant flag they give cropXI 100 (the tip), cropXT 85 (the head base), cropXO 0
      // and cropXH 15.
      double w = width;
      double h = height;
      double shaftRatio = System.Math.Max(0, System.Math.Min(1, GetShaftRatio()));
      double shaftWidth = height * shaftRatio;
      double cropY = (height - shaftWidth) / 2;
      // With the slant flag the crop moves to the other end: the tip recedes to w - crop and the
      // head base sits at w.
      double start = larger ? crop : 0;
      double cropXO = start;
      double cropXI = w - start;
      double end = larger ? 0 : crop;
      double cropXH = end;
      double cropXT = w - end;

      path.Reset();
      ArrowStyleShape s = GetShape();
      if (s == ArrowStyleShape.Parallelogram) {
        // Example with w 100, h 30, crop 30 and no slant flag: the corners are (100,0), (70,30),
        // (0,30) and (30,0).
        path.MoveTo(cropXI, 0);
        path.LineTo(cropXT, h);
        path.LineTo(cropXO, h);
        path.LineTo(cropXH, 0);
        path.Close();
      } else if (s == ArrowStyleShape.Trapezoid) {
        // Same example: (70,0), (100,30), (0,30) and (30,0), so the bottom edge is the longer one.
        path.MoveTo(cropXT, 0);
        path.LineTo(cropXI, h);
        path.LineTo(cropXO, h);
        path.LineTo(cropXH, 0);
        path.Close();
      } else {
        double y0 = cropY;
        double y1 = h - cropY;
        double ym = height * 0.5;
        // Using the earlier example, the head goes (85,10), (85,0), (100,15), (85,30), (85,20),
        // and the Arrow tail then closes through (0,20) and (0,10).
        path.MoveTo(cropXT, y0);
        path.LineTo(cropXT, 0);
        path.LineTo(cropXI, ym);
        path.LineTo(cropXT, h);
        path.LineTo(cropXT, y1);
        if (s == ArrowStyleShape.Arrow) {
          path.LineTo(0, y1);
          path.LineTo(0, y0);
          path.Close();
        } else if (s == ArrowStyleShape.DoubleArrow) {
          path.LineTo(cropXH, y1);
          path.LineTo(cropXH, h);
          path.LineTo(cropXO, ym);
          path.LineTo(cropXH, 0);
          path.LineTo(cropXH, y0);
          path.Close();
        } else if (s == ArrowStyleShape.NotchedArrow) {
          path.LineTo(cropXO, y1);
          // The notch point sits at crop times the shaft ratio, so the example's crop 15 and ratio
          // 1/3 give a notch 5 deep.
          double cropXOD = cropXH * shaftRatio;
          path.LineTo(cropXOD, ym);
          path.LineTo(cropXO, y0);
          path.Close();
        }
      }
    }

    /// <summary>
    /// Gets the <see cref="Matrix2D"/> matrix that transforms this style's visual to the correct position,
    /// orientation, and scale with respect to the node's layout.
    /// </summary>
    private Matrix2D GetTransformationMatrix(Matrix2D dst, IRectangle layout, ArrowNodeDirection dir, ArrowStyleShape shape)
    {
      // dst is reset and overwritten, so passing an ArrowInfo's matrix updates that matrix in
      // place.
      dst.SetToIdentity();
      // First the local box is centered on the origin, then the mirror and rotation act around
      // that center, and last it is moved to the layout's center. No size scaling is needed,
      // because width and height already equal the layout's sides.
      dst.Translate(new PointD(-width * 0.5, -height * 0.5), MatrixOrder.Append);
      dst.Scale(GetScaleForShape(dir, shape), 1, MatrixOrder.Append);
      dst.Rotate(GetRotationForDirection(dir), MatrixOrder.Append);
      dst.Translate(GeometryUtil.GetCenter(layout), MatrixOrder.Append);
      return dst;
    }

    /// <summary>
    /// Gets the scaling factors to match the direction's bounding box.
    /// </summary>
    private static double GetScaleForShape(ArrowNodeDirection dir, ArrowStyleShape shape)
    {
      // This returns -1, a mirror along the arrow axis, only for a Parallelogram pointing Up or
      // Down, and 1 in every other case.
      return ((shape == ArrowStyleShape.Parallelogram) && (dir == ArrowNodeDirection.Up || dir == ArrowNodeDirection.Down)) ? -1 : 1;
    }

    /// <summary>
    /// Gets the rotation angle for the direction that can be used to align the arrow shape.
    /// </summary>
    private static double GetRotationForDirection(ArrowNodeDirection dir)
    {
      // Right, and any value not listed, gives no rotation; Left is a half turn, Down a quarter
      // turn and Up three quarter turns.
      switch (dir) {
        case ArrowNodeDirection.Left:
          return System.Math.PI;
        case ArrowNodeDirection.Down:
          return System.Math.PI / 2;
        case ArrowNodeDirection.Up:
          return 3 * System.Math.PI / 2;
        case ArrowNodeDirection.Right:
        default:
          return 0;
      }
    }
    
    /// <summary>
    /// Represents the actual shape.
    /// </summary>
    private readonly GeneralPath path = new GeneralPath(17);
    
    /// <summary>
    /// Represents the parameters for rendering the arrow.
    /// </summary>
    private sealed class ArrowInfo
    {
      /// <summary>
      /// Snapshot of the inputs the current geometry was built from, used to decide whether
      /// UpdateVisual must rebuild it.
      /// </summary>
      private double layoutWidth;
      private double layoutHeight;
      private double ratio;
      private double crop;
      private bool larger;
      private ArrowNodeDirection dir;
      private ArrowStyleShape shape;
      internal Matrix2D layoutTransformation;

      internal void Update(Matrix2D transformation, IRectangle layout, double crop, bool larger, double shaftRatio, ArrowNodeDirection dir, ArrowStyleShape shape)
      {
        this.layoutWidth = layout.Width;
        this.layoutHeight = layout.Height;
        this.crop = crop;
        this.larger = larger;
        this.ratio = shaftRatio;
        this.dir = dir;
        this.shape = shape;
        this.layoutTransformation = transformation;
      }

      internal bool ParametersChanged(IRectangle layout, double crop, bool larger, double shaftRatio, ArrowNodeDirection dir, ArrowStyleShape shape)
      {
        // Exact comparisons, so any change in a value, however small, rebuilds the path.
        return layoutWidth != layout.Width || layoutHeight != layout.Height ||
          this.dir != dir || this.larger != larger ||
          this.shape != shape || this.crop != crop || this.ratio != shaftRatio;
      }
    }
  }
}
