/*
 * Draws a port as a node style shrunk to a small rectangle centred on the port's location.
 * Configure computes that rectangle from the port location and the adapter's render size, and
 * copies the rectangle and the style onto a reused node. Hit testing, box testing and bounds all
 * read the cached rectangle. Outline, intersection and inside tests are answered by the node
 * style's shape geometry for that node. The visual is a one-child container holding the node
 * style's visual, refreshed in place when possible.
 */
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
    internal class NodeStylePortRenderer : AbstractStyleRenderer<IPort,
     IPortStyle, NodeStylePortStyleAdapter>, IPortStyleRenderer, IShapeGeometry
    {
        private readonly DefaultNode dummyNode = new DefaultNode();
        private PointD location;

        /// <summary>
        /// Cached in Configure. IsHit, IsInBox, GetBounds and both visual methods read it, so they
        /// only reflect the port after Configure has run.
        /// </summary>
        private RectD bounds;

        public override bool IsHit(PointD p, ICanvasContext ctx)
        {
            // The cheap bounds check runs first. Inside it, a point hits if it lies in the
            // outline's area or on its outline within the hit test radius.
            if (bounds.Contains(p, ctx.HitTestRadius))
            {
                GeometryPath outline = GetOutline();
                if (outline != null)
                {
                    if (outline.Contains(p, ctx.HitTestRadius))
                    {
                        return true;
                    }
                    return outline.OutlineContains(p, ctx.HitTestRadius);
                }
                else
                {
                    //the geometry cannot provide an outline but the position is in the ports bounds
                    return true;
                }
            }
            return false;
        }

        public System.Nullable<PointD> GetIntersection(PointD inner, PointD outer)
        {
            // The node renderer's shape geometry is cast to IShapeGeometry and queried for the
            // node that carries the port's bounds. GetIntersection, IsInside and GetOutline all
            // work this way.
            var shape = (IShapeGeometry)style.NodeStyle.Renderer.GetShapeGeometry(dummyNode, style.NodeStyle);
            return shape.GetIntersection(inner, outer);
        }

        public bool IsInside(PointD point)
        {
            var shape = (IShapeGeometry)style.NodeStyle.Renderer.GetShapeGeometry(dummyNode, style.NodeStyle);
            return shape.IsInside(point);
        }

        public GeometryPath GetOutline()
        {
            var shape = (IShapeGeometry)style.NodeStyle.Renderer.GetShapeGeometry(dummyNode, style.NodeStyle);
            return shape.GetOutline();
        }

        public override bool IsInBox(RectD box, ICanvasContext ctx)
        {
            // Only the rectangle is tested, not the outline, so a box touching a corner of an
            // ellipse port still counts.
            return bounds.Intersects(box);
        }

        public override RectD GetBounds(ICanvasContext ctx)
        {
            return bounds;
        }

        protected override ICanvasObjectDescriptor CreateStyleDescriptor()
        {
            return PortStyleDescriptor.Instance;
        }

        protected override void Configure()
        {
            location = PointExtensions.ToPointD(item.Location);
            var size = GetRenderSize();
            double width = size.Width;
            double height = size.Height;
            // The port location is the centre. For example, a location of (10,20) with the default
            // 5x5 size gives bounds from (7.5,17.5) with width and height 5.
            bounds = new RectD(location.X - width*0.5, location.Y - height*0.5, width, height);
            dummyNode.Style = style.NodeStyle;
            // The node gets the port's bounds so that its shape geometry answers in the same
            // coordinates as the port.
            RectangleExtensions.SetBounds((IRectangleSetter)dummyNode.Layout, bounds);
        }

        /// <summary>
        /// Subclasses can override this in order to modify the size.
        /// </summary>
        protected virtual zaldaNia.Canvas.Geometry.Structs.SizeD GetRenderSize()
        {
            return style.RenderSize;
        }

        public override Visual CreateVisual(IPaintContext ctx)
        {
            // A negative width or height yields no visual.
            if (bounds.Height >= 0 && bounds.Width >= 0)
            {
                INodeStyle nodeStyle = style.NodeStyle;

                var container = new CanvasLayer();
                var nodeVisualCreator = nodeStyle.Renderer.GetVisualCreator(dummyNode, nodeStyle);

                var nodeVisual = nodeVisualCreator.CreateVisual(ctx);
                if (nodeVisual != null)
                {
                    container.Add(nodeVisual);
                }
                else
                {
                    // An empty Canvas keeps the container at exactly one child when the node
                    // renderer returns null.
                    container.Add(new System.Windows.Controls.Canvas());
                }

                // The container is sized to the port rectangle with its origin at zero.
                WindowsExtensions.SetBounds(container, new Rect(0, 0, bounds.Width, bounds.Height));

                return container;
            }
            return null;
        }

        public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
        {
            if (bounds.Height >= 0 && bounds.Width >= 0)
            {
                var container = oldVisual as CanvasLayer;

                // An old visual that is not a one-child CanvasLayer is replaced by a new one from
                // CreateVisual.
                if (container != null && container.Children.Count == 1)
                {
                    INodeStyle nodeStyle = style.NodeStyle;
                    var nodeVisualCreator = nodeStyle.Renderer.GetVisualCreator(dummyNode, nodeStyle);

                    Visual nodeVisual = container.Children[0];
                    // A Canvas here marks an earlier null from the node renderer, so the visual is
                    // created anew instead of updated.
                    if (nodeVisual is System.Windows.Controls.Canvas)
                    {
                        nodeVisual = nodeVisualCreator.CreateVisual(ctx);
                    }
                    else
                    {
                        nodeVisual = nodeVisualCreator.UpdateVisual(ctx, nodeVisual);
                    }
                    if (nodeVisual != null)
                    {
                        if (nodeVisual != container.Children[0]) container.Children[0] = nodeVisual;
                    }
                    else
                    {
                        if (nodeVisual == null) nodeVisual = new System.Windows.Controls.Canvas();
                        container.Children[0] = nodeVisual;
                    }

                    WindowsExtensions.SetBounds(container, new Rect(0, 0, bounds.Width, bounds.Height));
                    return container;
                }

                return CreateVisual(ctx);
            }
            return null;
        }
    }
}
