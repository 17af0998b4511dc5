/*
 * Draws a node whose shape is a path given in unit coordinates, stretched to the node's layout,
 * and answers hit, box, bounds, intersection and outline queries for that shape. Configure must
 * run before the other methods: it caches the style's path and builds a matrix from unit space to
 * layout space plus its inverse. Each visual carries a tag with a copy of the path and the size it
 * was built for. UpdateVisual uses that tag to decide whether the visual can be reused with only
 * pen, fill and position changed, or must be rebuilt.
 */
using System;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Windows;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Renderer for <see cref="IPathNodeStyle" />. The style's path is defined in
  /// unit coordinate space and is scaled to the node layout; the visual is
  /// moved to the node position using a <see cref="TranslateTransform" />.
  /// </summary>
  public class PathNodeStyleRenderer : AbstractNodeStyleRenderer<IPathNodeStyle>
  {
    private GeometryPath outline;
    /// <summary>
    /// Maps a unit point (u, v) to (X + u * Width, Y + v * Height) of the current layout.
    /// </summary>
    private readonly Matrix2D transform;
    private readonly Matrix2D inverseTransform;

    public PathNodeStyleRenderer()
      : base()
    {
      transform = new Matrix2D();
      inverseTransform = new Matrix2D();
    }


    protected override void Configure()
    {
      base.Configure();
      outline = style.Path;

      zaldaNia.Canvas.Geometry.IRectangle l = Layout;
      // For a layout at (10, 20) sized 100 x 50, the unit point (0.5, 0.5) maps to (60, 45).
      transform.Set(l.Width, 0, 0, l.Height, l.X, l.Y);

      // With Prepend, the translation runs before the scale, so (60, 45) becomes (50, 25) and then
      // (0.5, 0.5).
      inverseTransform.Reset();
      inverseTransform.Scale(1 / l.Width, 1 / l.Height,
          InsertMode.Prepend);
      inverseTransform.Translate(new PointD(- l.X, - l.Y), InsertMode.Prepend);
    }

    public override Visual CreateVisual(IPaintContext ctx)
    {
      if (outline != null && ( style.Brush != null || style.Pen != null ))
      {
        if (Layout.Width > 0 && Layout.Height > 0)
        {
          double w = Layout.Width;
          double h = Layout.Height;
          // The geometry is scaled by size only, because the position comes from the render
          // transform.
          System.Windows.Shapes.Path path = outline.CreatePath(style.Brush,
              style.Pen, new Matrix2D(w, 0, 0, h, 0, 0),
              ClosedFigureFillMode.FillClosedFigures);
          path.AllowDrop = true;
          path.ClipToBounds = false;
          // The tag records the path and size the geometry was built from, for UpdateVisual to
          // compare against.
          WindowsExtensions.SetData(path, new PathVisualTag((GeometryPath)outline.Clone(), w, h));
          path.RenderTransform = new TranslateTransform(Layout.X, Layout.Y);
          return path;
        }
      }
      // No visual is produced when there is no path, no brush and pen, or a layout without area.
      return null;
    }

    public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      System.Windows.Shapes.Path path = oldVisual as System.Windows.Shapes.Path;

      if (path != null && outline != null)
      {
        var vis = WindowsExtensions.GetData<PathVisualTag>(path);
        if (vis != null && Layout.Width > 0 && Layout.Height > 0)
        {
          double w = Layout.Width;
          double h = Layout.Height;
          // Only an exactly equal size and path allow reuse; any difference falls through to
          // CreateVisual.
          if (vis.Width == w && vis.Height == h && vis.Path.Equals(outline))
          {
            WindowsExtensions.ApplyPen(path, style.Pen);

            Brush brush = style.Brush;
            if (brush != path.Fill)
            {
              path.Fill = brush;
            }

            // The cast relies on CreateVisual having set a TranslateTransform on every tagged
            // path.
            TranslateTransform tf = (TranslateTransform)path.RenderTransform;
            tf.X = Layout.X;
            tf.Y = Layout.Y;
            return path;
          }
        }
      }
      return CreateVisual(ctx);
    }

    public override bool IsHit(PointD p, ICanvasContext ctx)
    {
      if (outline == null)
      {
        return false;
      }
      p = inverseTransform.Transform(p);
      // The hit radius is in layout units, so it is divided by the larger layout side to bring it
      // into unit space; radius 3 on a 100 x 50 layout gives 0.03.
      double tolerance = 1 / Math.Max(Layout.Width, Layout.Height);
      return outline.Contains(p, ctx.HitTestRadius * tolerance) ||
          outline.OutlineContains(p, ctx.HitTestRadius * tolerance);
    }

    public override bool IsInBox(RectD box, ICanvasContext ctx)
    {
      if (outline == null)
      {
        return false;
      }
      double pX = box.X;
      double pY = box.Y;
      // Transforming just two corners is enough because the inverse only scales and translates, so
      // the box stays axis-aligned.
      inverseTransform.Transform(ref pX, ref pY);

      double pX2 = box.X + box.Width;
      double pY2 = box.Y + box.Height;
      inverseTransform.Transform(ref pX2, ref pY2);

      return outline.IntersectsRect(
          new RectD(pX, pY, pX2 - pX, pY2 - pY),
          ctx.HitTestRadius / Math.Max(Layout.Width, Layout.Height));
    }

    public override RectD GetBounds(ICanvasContext ctx)
    {
      if (outline == null)
      {
        return base.GetBounds(ctx);
      }
      RectD box = outline.GetBounds();
      double pX = box.X;
      double pY = box.Y;
      transform.Transform(ref pX, ref pY);

      double pX2 = box.X + box.Width;
      double pY2 = box.Y + box.Height;
      transform.Transform(ref pX2, ref pY2);
      return new RectD(pX, pY, pX2 - pX, pY2 - pY);
    }

    public override PointD? GetIntersection(PointD inner, PointD outer)
    {
      inner = inverseTransform.Transform(inner);
      outer = inverseTransform.Transform(outer);
      double tolerance = 1 / Math.Max(Layout.Width, Layout.Height);
      // Lambda is the fraction of the way from inner to outer where the line meets the outline,
      // and infinity means no crossing.
      double lambda = outline.GetDistanceToLine(inner, outer, tolerance);
      if (lambda < double.PositiveInfinity)
      {
        PointD d = inner + (outer - inner) * lambda;
        // The crossing point is found in unit space and mapped back to layout coordinates.
        return transform.Transform(d);
      }
      return null;
    }

    public override bool IsInside(PointD point)
    {
      point = inverseTransform.Transform(point);
      double tolerance = 1 / Math.Max(Layout.Width, Layout.Height);
      return outline.Contains(point, tolerance);
    }


    public override GeometryPath GetOutline()
    {
      return outline.CreateTransformed(transform);
    }

    internal sealed class PathVisualTag
    {
      internal readonly GeometryPath Path;
      internal readonly double Width;
      internal readonly double Height;
      public PathVisualTag(GeometryPath path, double width, double height)
      {
        this.Path = path;
        this.Width = width;
        this.Height = height;
      }
    }
  }
}
