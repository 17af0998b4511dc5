using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.Drawing;
using Shape=System.Windows.Shapes.Shape;
using Rectangle=System.Windows.Shapes.Rectangle;
using Ellipse=System.Windows.Shapes.Ellipse;
using Path=System.Windows.Shapes.Path;
using IRectangle=zaldaNia.Canvas.Geometry.IRectangle;

namespace zaldaNia.jalsaTro.UI.Drawing
{               
    /// <summary>
    /// Renders <see cref="INode">INodes</see> as a <see cref="UIElement"/>
    /// that is sized according to the node layout and uses the style's outline shape for geometric queries.
    /// </summary>
    public class ShapeNodeStyleRenderer : AbstractNodeStyleRenderer<INodeOutlineStyle>
    {
        /// <summary>
        /// Creates the visual for the current node.
        /// </summary>
        public override Visual CreateVisual(IPaintContext ctx)
        {
            // Unlike labels, nodes are created at their absolute layout position and are not given
            // a render transform.
            return UIElementStyle<INode>.CreateStyledPresenter(CreateRenderContext(ctx), (IUIElementStyle<INode>)style, new Rect(Layout.X, Layout.Y, Layout.Width, Layout.Height));
        }

        /// <summary>
        /// Gets the render context for the given <see cref="IPaintContext"/>.
        /// </summary>
        protected virtual StyledItem<INode> CreateRenderContext(IPaintContext ctx)
        {
            return new NodeRenderContext(ctx, item, style);
        }

        /// <summary>
        /// Updates the given visual for the current node.
        /// </summary>
        public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
        {
            UIElement old = oldVisual as UIElement;
            if (old == null)
            {
                return CreateVisual(ctx);
            }
            IRectangle bounds = Layout;
            return UIElementStyle<INode>.ArrangeElement(old, new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }

        /// <summary>
        /// Looks up the given type in the style's context lookup first, provides the style's insets
        /// and falls back to the base implementation.
        /// </summary>
        public override object Lookup(Type type)
        {
            // An entry from the style's context lookup takes precedence over the insets provider
            // and the base lookup.
            if (style.ContextLookup.Lookup(item, type) != null)
            {
                return style.ContextLookup.Lookup(item, type);
            }
            if (type == typeof(IInsetsProvider<INode>))
            {
                return new StyleInsetsProvider(style);
            }
            return base.Lookup(type);
        }

        /// <summary>
        /// Returns the shape geometry from the style's context lookup or the base implementation.
        /// </summary>
        public override IShapeGeometry GetShapeGeometry(INode node, INodeStyle style)
        {
            return GetObjectFromLookup<IShapeGeometry>(node, style) ?? base.GetShapeGeometry(node, style);
        }

        private T GetObjectFromLookup<T>(INode node, INodeStyle style) where T : class
        {
            INodeOutlineStyle shapeNodeStyle = style as INodeOutlineStyle;
            if (shapeNodeStyle != null)
            {
                return shapeNodeStyle.ContextLookup.Lookup(node, typeof(T)) as T;
            }
            return null;
        }

        /// <inheritdoc/>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override IBoxHitTester GetMarqueeTestable(INode node, INodeStyle style)
        {
            return GetObjectFromLookup<IBoxHitTester>(node, style) ?? base.GetMarqueeTestable(node, style);
        }

        /// <inheritdoc/>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override IVisibilityTest GetVisibilityTest(INode node, INodeStyle style)
        {
            // This override does not consult the context lookup, unlike the other getters here.
            return base.GetVisibilityTest(node, style);
        }

        /// <inheritdoc/>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override IBoundsProvider GetBoundsProvider(INode node, INodeStyle style)
        {
            return GetObjectFromLookup<IBoundsProvider>(node, style) ?? base.GetBoundsProvider(node, style);
        }

        /// <summary>
        /// Determines whether or not the node layout intersects the given clipping area.
        /// </summary>
        public override bool IsVisible(RectD clip, ICanvasContext ctx)
        {
            return clip.Intersects(RectD.FromRectangle(item.Layout));
        }

        /// <inheritdoc/>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override IHitTestable GetHitTestable(INode node, INodeStyle style)
        {
            return GetObjectFromLookup<IHitTestable>(node, style) ?? base.GetHitTestable(node, style);
        }

        /// <summary>
        /// Determines whether or not the given point is deemed to be a hit for this style's render target.
        /// <para>
        /// If the style has an outline shape, the point is tested against that shape.
        /// </para>
        /// </summary>
        public override bool IsHit(PointD p, ICanvasContext ctx)
        {
            // The base test acts as a coarse filter. The outline shape can only narrow a hit
            // further, never extend it.
            if (base.IsHit(p, ctx))
            {
                GeometryPath nodeBox = BuildOutlinePath(style.OutlineShape, item.Layout);
                if (nodeBox != null)
                {
                    if (nodeBox.Contains(p, ctx.HitTestRadius))
                    {
                        return true;
                    }
                    return nodeBox.OutlineContains(p, ctx.HitTestRadius);
                }
                // If no outline path can be built, for example for a zero-sized node, a hit from
                // the base test is accepted as it is.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether or not the node is contained in or intersected by the given marquee selection box.
        /// </summary>
        public override bool IsInBox(RectD box, ICanvasContext ctx)
        {
            if (base.IsInBox(box, ctx))
            {
                Shape shape = style.OutlineShape;
                if (shape == null)
                {
                    return true;
                }
                IRectangle bounds = Layout;
                // A box that holds both the top-left and the bottom-right corners holds the whole
                // node, so no path is needed.
                if (box.Contains(RectangleExtensions.GetLocation(bounds)) && box.Contains(RectangleExtensions.GetBottomRight(bounds)))
                {
                    return true;
                }
                GeometryPath rect = CreateShapePath(shape, item.Layout);
                if (rect != null)
                {
                    return rect.IntersectsRect(box, ctx.HitTestRadius);
                }
                // BuildOutlinePath can return null for an empty layout, in which case the hit from
                // the base test is accepted as it is.
                GeometryPath outline = BuildOutlinePath(style.OutlineShape, item.Layout);
                return outline == null || outline.IntersectsRect(box, ctx.HitTestRadius);
            }
            return false;
        }

        /// <summary>
        /// Finds the intersection of the line between the two points with the outline of the node.
        /// </summary>
        public override PointD? GetIntersection(PointD inner, PointD outer)
        {
            Shape shape = style.OutlineShape;
            if (shape == null)
            {
                return base.GetIntersection(inner, outer);
            }

            // A filled ellipse or a sharp filled rectangle has an exact closed-form intersection,
            // so the outline path is not built for them.
            if (shape is Ellipse)
            {
                Ellipse ellipse = (Ellipse)shape;
                if (ellipse.Stretch == Stretch.Fill)
                {
                    RectD bounds = RectangleExtensions.ToRectD(Layout);
                    return GeometryUtilities.GetEllipseIntersection(bounds, inner, outer);
                }
            }
            else if (shape is Rectangle)
            {
                Rectangle rectangle = (Rectangle)shape;
                if (rectangle.Stretch == Stretch.Fill && rectangle.RadiusX == 0.0 && rectangle.RadiusY == 0.0)
                {
                    return RectangleExtensions.ToRectD(Layout).FindBoundaryIntersection(inner, outer);
                }
            }

            GeometryPath nodeBox = BuildOutlinePath(style.OutlineShape, item.Layout);
            if (nodeBox != null)
            {
                double d = nodeBox.GetDistanceToLine(inner, outer, 1.0);
                // An infinite distance means the segment never meets the outline.
                if (!(d < double.PositiveInfinity))
                {
                    return null;
                }

                // d is the fraction along inner to outer, so d = 0.5 gives the midpoint of the two
                // points.
                double x = inner.X + d * (outer.X - inner.X);
                double y = inner.Y + d * (outer.Y - inner.Y);
                return new PointD(x, y);
            }
            return base.GetIntersection(inner, outer);
        }

        /// <summary>
        /// Determines whether the given point lies inside the outline of the node.
        /// </summary>
        public override bool IsInside(PointD point)
        {
            if (!base.IsInside(point))
            {
                return false;
            }
            Shape shape = style.OutlineShape;
            if (shape == null)
            {
                return true;
            }

            IRectangle box = item.Layout;

            if (shape is Ellipse && shape.Stretch == Stretch.Fill)
            {
                return GeometryUtilities.IsPointInEllipse(RectangleExtensions.ToRectD(box), point, 0);
            }

            GeometryPath rect = CreateShapePath(shape, item.Layout);
            if (rect != null)
            {
                return rect.Contains(point, 1.0);
            }

            // A sharp filled rectangle equals the layout box that the base test has already
            // checked.
            if (shape is Rectangle && shape.Stretch == Stretch.Fill)
            {
                return true;
            }

            // The shape is laid out in a 1 by 1 box, so the point is normalised into unit
            // coordinates. The tolerance is scaled to about half a pixel of the node's larger
            // side.
            shape.Measure(new System.Windows.Size(1, 1));
            shape.Arrange(new Rect(0, 0, 1, 1));
            System.Windows.Point pp = new System.Windows.Point((point.X - box.X) / box.Width, (point.Y - box.Y) / box.Height);
            double neighborhood = 0.5 / Math.Max(1, Math.Max(box.Width, box.Height));
            return shape.RenderedGeometry.FillContains(pp, neighborhood, ToleranceType.Absolute);
        }

        /// <summary>
        /// Returns the outline path of the node's outline shape or the base outline.
        /// </summary>
        public override GeometryPath GetOutline()
        {
            return BuildOutlinePath(style.OutlineShape, item.Layout) ?? base.GetOutline();
        }

        /// <summary>
        /// Returns the preferred size.
        /// </summary>
        /// <returns>the preferred size</returns>
        protected virtual SizeD GetPreferredSize()
        {
            Visual standardShapeVisual = CreateVisual(null);

            if (standardShapeVisual is UIElement)
            {
                UIElement element = (UIElement)standardShapeVisual;
                element.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                System.Windows.Size size = element.DesiredSize;
                if (element.IsMeasureValid)
                {
                    return new SizeD(size.Width, size.Height);
                }
            }

            // This default node size is used when the visual cannot be measured.
            return new SizeD(30.0, 30.0);
        }

        /// <summary>
        /// Returns this style's preferred size if it is applied to the node.
        /// </summary>
        public virtual SizeD GetPreferredSize(INode node, INodeStyle style)
        {
            SetItem(node);
            SetStyle((INodeOutlineStyle) style);
            Configure();
            return GetPreferredSize();
        }

        internal static GeometryPath BuildOutlinePath(Shape shape, IRectangle bounds)
        {
            if (shape != null)
            {
                GeometryPath res = CreateShapePath(shape, bounds);
                if (res != null)
                {
                    return res;
                }
                // Arranging a shape with no area gives no usable geometry, so null is returned.
                if (bounds.Width > 0 && bounds.Height > 0)
                {
                    shape.Measure(new System.Windows.Size(1, 1));
                    Rect r = new Rect(0, 0, 1, 1);
                    shape.Arrange(r);
                    // A flattening tolerance of one part in the larger side keeps the error at
                    // about one pixel once the geometry is scaled by the matrix below.
                    double tolerance = 1.0 / Math.Max(bounds.Width, bounds.Height);
                    PathGeometry geom = shape.RenderedGeometry.GetFlattenedPathGeometry(tolerance, ToleranceType.Absolute);
                    res = new GeometryPath();
                    // The geometry is built in the 1 by 1 box, and this matrix scales it by the
                    // width and height and translates it to the node's position.
                    Matrix2D m = new Matrix2D(bounds.Width, 0, 0, bounds.Height, bounds.X, bounds.Y);
                    res.Append(geom, m, false);
                    return res;
                }
                return null;
            }
            return null;
        }

        internal static GeometryPath CreateShapePath(Shape shape, IRectangle bounds)
        {
            if (shape is Rectangle rect)
            {
                if (rect.Stretch == Stretch.Fill)
                {
                    // Radii below 1 return null, so the caller falls back to the arranged geometry
                    // or its own rectangle handling.
                    if (rect.RadiusX < 1 && rect.RadiusY < 1)
                    {
                        return null;
                    }
                    GeometryPath res = new GeometryPath(16);
                    double w = bounds.Width;
                    // Each radius is clamped to half of its side, so that the corner curves cannot
                    // overlap.
                    double rx = Math.Min(w * 0.5, Math.Abs(rect.RadiusX));
                    double h = bounds.Height;
                    double ry = Math.Min(h * 0.5, Math.Abs(rect.RadiusY));
                    // 0.45 times the radius places the Bezier control points along each edge from
                    // where the corner curve begins.
                    double kappaX = 0.45 * rx;
                    double kappaY = 0.45 * ry;
                    double x = bounds.X;
                    double y = bounds.Y;
                    res.MoveTo(x, y + ry);
                    res.CubicTo(x, y + kappaY, x + kappaX, y, x + rx, y);
                    res.LineTo(x + w - rx, y);
                    res.CubicTo(x + w - kappaX, y, x + w, y + kappaY, x + w, y + ry);
                    res.LineTo(x + w, y + h - ry);
                    res.CubicTo(x + w, y + h - kappaY, x + w - kappaX, y + h, x + w - rx, y + h);
                    res.LineTo(x + rx, y + h);
                    res.CubicTo(x + kappaX, y + h, x, y + h - kappaY, x, y + h - ry);
                    res.Close();
                    return res;
                }
            }
            if (shape is Ellipse ellipse)
            {
                if (ellipse.Stretch == Stretch.Fill)
                {
                    GeometryPath res = new GeometryPath(16);
                    res.AddEllipse(bounds, false);
                    return res;
                }
            }
            return null;
        }

        private sealed class StyleInsetsProvider : IInsetsProvider<INode>
        {
            private readonly INodeOutlineStyle style;

            public StyleInsetsProvider(INodeOutlineStyle style)
            {
                this.style = style;
            }

            public InsetsD GetInsets(INode item)
            {
                return style.Insets;
            }
        }
    }

    public class NodeRenderContext : StyledItem<INode>
    {
        public NodeRenderContext(IPaintContext context, INode modelItem, INodeOutlineStyle style) : base(context, modelItem, style) { }

        public INode Node => ModelItem;

        public INodeOutlineStyle NodeStyle => Style as INodeOutlineStyle;
    }
}
