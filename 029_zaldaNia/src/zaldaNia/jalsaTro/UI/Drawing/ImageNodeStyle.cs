using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;
using zaldaNia.jalsaTro.UI.Model;
using IRectangle = zaldaNia.Canvas.Geometry.IRectangle;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Size = System.Windows.Size;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Renderer that paints an image.
  /// </summary>
  public class ImageNodeStyleRenderer : AbstractNodeStyleRenderer<IImageNodeStyle>
  {
    /// <summary>
    /// Gets the image as determined by the style.
    /// </summary>
    protected virtual ImageSource GetImage()
    {
      return style.Image;
    }

    /// <summary>
    /// Creates the visual representing the image.
    /// </summary>
    public override Visual CreateVisual(IPaintContext ctx)
    {
      var image = new Image();
      // Fill stretches the image to the node layout and ignores its aspect ratio.
      image.Stretch = Stretch.Fill;
      image.Source = GetImage();

      IRectangle layout = item.Layout;

      // Measure and Arrange are called by hand because the image is not laid out by a panel; the
      // bounds are in world coordinates.
      image.Measure(new Size(layout.Width, layout.Height));
      Rect bounds = new Rect(layout.X, layout.Y, layout.Width, layout.Height);

      image.Arrange(bounds);
      // The bounds are stored on the element, like the button size data in the collapsible
      // renderer.
      WindowsExtensions.SetBounds(image, bounds);

      return image;
    }

    /// <summary>
    /// Updates the image using the style and the node's layout.
    /// </summary>
    public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      Image image = oldVisual as Image;
      if (image != null)
      {
        image.Source = GetImage();
        image.Stretch = Stretch.Fill;

        IRectangle layout = Layout;
        double width = layout.Width;
        double height = layout.Height;

        // Measuring runs again only when the size changed; a pure move needs only Arrange.
        if (image.ActualWidth != width || image.ActualHeight != height)
        {
          image.Measure(new Size(layout.Width, layout.Height));
        }

        Rect bounds = new Rect(layout.X, layout.Y, width, height);

        image.Arrange(bounds);
        WindowsExtensions.SetBounds(image, bounds);
        return image;
      }
      // Any other visual type is discarded and replaced with a new image.
      return CreateVisual(ctx);
    }

    #region Exposed implementation

    /// <summary>
    /// Checks whether or not the hit test between <paramref name="p"/> and 
    /// the image's layout determines a positive result.
    /// </summary>
    /// <remarks>
    /// In contrast to <see cref="AbstractNodeStyleRenderer{T}.IsHit"/>, this
    /// implementation additionally tests the node style's <see cref="ImageNodeStyle.OutlineShape"/>
    /// if it is not <c>null</c>.
    /// </remarks>
    public override bool IsHit(PointD p, ICanvasContext ctx)
    {
      // The layout rectangle test runs first; the outline can only narrow the hit area.
      if (!base.IsHit(p, ctx))
      {
        return false;
      }

      GeometryPath geom = ShapeRenderUtil.GetShapeGeometry(style.OutlineShape, Layout);
      if (geom == null)
      {
        // A null geometry means no outline shape, so the rectangle hit stands.
        return true;
      }
      // Contains tests the interior and PathContains the stroke, each with the canvas hit radius
      // as tolerance.
      if (geom.Contains(p, ctx.HitTestRadius))
      {
        return true;
      }
      return geom.OutlineContains(p, ctx.HitTestRadius);
    }

    /// <summary>
    /// Checks whether or not the hit test between <paramref name="box"/> and 
    /// the image's layout determines a positive result.
    /// </summary>
    /// <remarks>
    /// In contrast to <see cref="AbstractNodeStyleRenderer{T}.IsInBox"/>, this
    /// implementation additionally tests the node style's <see cref="ImageNodeStyle.OutlineShape"/>
    /// if it is not <c>null</c>.
    /// </remarks>
    public override bool IsInBox(RectD box, ICanvasContext ctx)
    {
      if (!base.IsInBox(box, ctx))
      {
        return false;
      }
      
      Shape shape = style.OutlineShape;
      if (shape == null)
      {
        return true;
      }
      IRectangle layout = Layout;
      // A box that encloses the whole layout also encloses any outline inside it.
      if (box.Contains(RectangleExtensions.GetLocation(layout)) && box.Contains(RectangleExtensions.GetBottomRight(layout)))
      {
        return true;
      }
      // Primitive shapes give an exact geometry; other shapes use the general shape geometry.
      GeometryPath geom = ShapeRenderUtil.CreatePrimitiveGeometry(shape, Layout);
      if (geom != null)
      {
        return geom.IntersectsRect(box, ctx.HitTestRadius);
      }
      else
      {
        // No path is built for an empty layout, so the base result stands.
        GeometryPath outline = ShapeRenderUtil.GetShapeGeometry(shape, layout);
        return outline == null || outline.IntersectsRect(box, ctx.HitTestRadius);
      }
    }

    /// <summary>
    /// Determines the intersection between the image layout and the segment defined by 
    /// <paramref name="p1"/> and <paramref name="p2"/>.
    /// </summary>
    /// <remarks>
    /// In contrast to <see cref="AbstractNodeStyleRenderer{T}.GetIntersection"/>, this
    /// implementation uses the node style's <see cref="ImageNodeStyle.OutlineShape"/> as the
    /// shape geometry if it is not <c>null</c> instead of the image's layout.
    /// </remarks>
    public override PointD? GetIntersection(PointD p1, PointD p2)
    {
      Shape outlineShape = style.OutlineShape;
      if (outlineShape != null)
      {
        RectD layout = RectangleExtensions.ToRectD(Layout);

        // A filled ellipse or a square-cornered filled rectangle exactly matches the layout, so an
        // analytic intersection is used; other cases use the generic path below.
        if (outlineShape is Ellipse)
        {
          Ellipse ellipse = (Ellipse)outlineShape;
          if (ellipse.Stretch == Stretch.Fill)
          {
            return GeometryUtilities.GetEllipseIntersection(layout, p1, p2);
          }
        }
        else if (outlineShape is Rectangle)
        {
          Rectangle rect = (Rectangle)outlineShape;
          if (rect.Stretch == Stretch.Fill && rect.RadiusX == 0 && rect.RadiusY == 0)
          {
            return layout.FindBoundaryIntersection(p1, p2);
          }
        }

        var path = ShapeRenderUtil.GetShapeGeometry(outlineShape, Layout);
        if (path != null)
        {
          // Lambda is the fraction along p1 to p2, e.g. 0.5 is the midpoint; infinity means the
          // segment misses the path.
          double lambda = path.GetDistanceToLine(p1, p2, 1.0);
          if (lambda < Double.PositiveInfinity)
          {
            double x = p1.X + (p2.X - p1.X) * lambda;
            double y = p1.Y + (p2.Y - p1.Y) * lambda;
            return new PointD(x, y);
          }
          return null;
        }
      }

      return base.GetIntersection(p1, p2);
    }

    /// <summary>
    /// Determines whether the <paramref name="point"/> lies inside the image's layout rectangle.
    /// </summary>
    /// <remarks>
    /// In contrast to <see cref="AbstractNodeStyleRenderer{T}.IsInside"/>, this
    /// implementation additionally tests the node style's <see cref="ImageNodeStyle.OutlineShape"/>
    /// if it is not <c>null</c>.
    /// </remarks>
    public override bool IsInside(PointD point)
    {
      if (!base.IsInside(point))
      {
        return false;
      }

      Shape outlineShape = style.OutlineShape;
      if (outlineShape != null)
      {
        RectD layout = RectangleExtensions.ToRectD(item.Layout);

        if (outlineShape is Ellipse)
        {
          Ellipse ellipse = (Ellipse)outlineShape;
          if (ellipse.Stretch == Stretch.Fill)
          {
            // A filled ellipse is inscribed in the layout, so the analytic test is exact with zero
            // tolerance.
            return GeometryUtilities.IsPointInEllipse(layout, point, 0.0);
          }
        }

        var path = ShapeRenderUtil.CreatePrimitiveGeometry(outlineShape, item.Layout);
        if (path != null)
        {
          return path.Contains(point, 1.0);
        }

        // A filled rectangle covers the whole layout, and the base test already confirmed the
        // point lies inside.
        if (outlineShape is Rectangle)
        {
          Rectangle rect = (Rectangle)outlineShape;
          if (rect.Stretch == Stretch.Fill)
          {
            return true;
          }
        }

        ((FrameworkElement)outlineShape).Measure(new Size(1, 1));
        ((FrameworkElement)outlineShape).Arrange(new Rect(0, 0, 1, 1));
        // The point is mapped into a 1 x 1 unit square, e.g. x = 30 in layout x 10, width 40 gives
        // 0.5; the tolerance scales half a unit into that space.
        return outlineShape.RenderedGeometry.FillContains(new Point((point.X - layout.X) / layout.Width, (point.Y - layout.Y) / layout.Height), 0.5 / Math.Max(1, Math.Max(layout.Width, layout.Height)), ToleranceType.Absolute);
      }
      return true;
    }

    /// <summary>
    /// Gets the outline of the style's outline shape or the outline as defined by the layout's bounds.
    /// </summary>
    /// <remarks>
    /// In contrast to <see cref="AbstractNodeStyleRenderer{T}.GetOutline"/>, this
    /// implementation uses the node style's <see cref="ImageNodeStyle.OutlineShape"/> as the
    /// shape geometry if it is not <c>null</c> instead of the image's layout.
    /// </remarks>
    public override GeometryPath GetOutline()
    {
      // Without an outline shape the geometry is null and the layout rectangle outline applies.
      return ShapeRenderUtil.GetShapeGeometry(style.OutlineShape, Layout) ?? base.GetOutline();
    }

    #endregion
  }

  /// <summary>
  /// Style that paints an image.
  /// </summary>
  [ContentProperty("Image")]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class ImageNodeStyle : IImageNodeStyle
  {
    private readonly ImageNodeStyleRenderer styleRenderer;
    private ImageSource image;
    private Shape outlineShape;

    /// <summary>
    /// Creates a default instance and the defaults style.
    /// </summary>
    public ImageNodeStyle() : this(new ImageNodeStyleRenderer()) { }

    /// <summary>
    /// Creates an instance that paints the given image.
    /// </summary>
    public ImageNodeStyle(ImageSource imageSource) : this(imageSource, new ImageNodeStyleRenderer()) { }

    /// <summary>
    /// Creates an instance that uses the given renderer.
    /// </summary>
    public ImageNodeStyle(ImageNodeStyleRenderer styleRenderer) : this(null as ImageSource, styleRenderer) { }

    /// <summary>
    /// Creates an instance that paints the given image using the given renderer.
    /// </summary>
    public ImageNodeStyle(ImageSource imageSource, ImageNodeStyleRenderer styleRenderer)
    {
      // One renderer instance is shared by every node using this style.
      this.styleRenderer = styleRenderer;
      Image = imageSource;
    }

    /// <summary>
    /// Gets the style renderer implementation associated with this style.
    /// </summary>
    public INodeStyleRenderer Renderer
    {
      get
      {
        return styleRenderer;
      }
    }

    /// <summary>
    /// Gets or sets the set image.
    /// </summary>
    public virtual ImageSource Image
    {
      get
      {
        return image;
      }
      set
      {
        image = value;
      }
    }

    /// <summary>
    /// Gets or sets a shape geometry that is used as the style's outline.
    /// </summary>
    /// <remarks>
    /// If this property is set to a non-<c>null</c> value, then the
    /// shape is used for hit tests, the outline and the intersection
    /// calculation instead of the image's layout rectangle.
    /// </remarks>
    [DefaultValue(null)]
    public Shape OutlineShape
    {
      get
      {
        return outlineShape;
      }
      set
      {
        outlineShape = value;
      }
    }

    /// <summary>
    /// Creates a shallow copy of this style.
    /// </summary>
    public virtual object Clone()
    {
      // The renderer and outline shape stay shared with the original.
      return MemberwiseClone();
    }

    /// <summary>
    /// Installs the visual representation of the node using the renderer.
    /// </summary>
    public virtual void Install(ICanvasInstallContext context, INode item)
    {
      styleRenderer.Install(context, item);
    }
  }
}
