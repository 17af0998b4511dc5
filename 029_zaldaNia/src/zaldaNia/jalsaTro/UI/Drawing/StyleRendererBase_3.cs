using System;
using System.Reflection;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support;
using IRectangle = zaldaNia.Canvas.Geometry.IRectangle;

namespace zaldaNia.jalsaTro.UI.Drawing {
    /// <summary>
    /// Paints items into a DrawingVisual and repaints only when the subclass reports that the
    /// render state stored on that visual is stale.
    /// </summary>
    public abstract class StyleRendererBase<TModelItem,TModelStyle,TStyle> : AbstractStyleRenderer<TModelItem,TModelStyle,TStyle>, IPaintable where TModelItem:class,IModelItem where TModelStyle:class,IItemStyle<TModelItem> where TStyle : class,TModelStyle {

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public abstract void Paint(DrawingContext d, IPaintContext ctx);

        protected abstract object CreateRenderStateTag(IPaintContext renderContext);
        protected abstract bool IsRenderStateValid(IPaintContext renderContext, object renderStateTag);
        protected abstract object UpdateRenderStateTag(IPaintContext renderContext, object renderStateTag);
        
        /// <summary>
        /// Returns this shared instance after configuring it for the item, so the result is only
        /// valid until the next GetPaintable or GetShapeGeometry call. A style of another type
        /// yields null.
        /// </summary>
        public virtual IPaintable GetPaintable(TModelItem item, TModelStyle style) {
            if (style is TStyle) {
                // The style and item must be set before Configure runs, because Configure may read
                // both.
                SetStyle((TStyle)style);
                SetItem(item);
                Configure();
                return this;
            } else
                return null;
        }

        public override Visual CreateVisual(IPaintContext ctx) {
            RenderStateVisual dv = new RenderStateVisual();
            // The tag is stored before painting so that a later UpdateVisual can compare against
            // the state this visual was drawn from.
            dv.RenderStateTag = CreateRenderStateTag(ctx);
            using (DrawingContext dc = dv.RenderOpen())
                Paint(dc, ctx);
            return dv;
        }

        public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual) {
            RenderStateVisual dv = oldVisual as RenderStateVisual;
            // A visual of any other type, or null, cannot carry a tag, so a fresh visual is built.
            if (dv == null)
                return CreateVisual(ctx);
            object renderStateTag = dv.RenderStateTag;
            if (!IsRenderStateValid(ctx, renderStateTag)) {
                // The tag is refreshed before repainting so that it always matches the drawing now
                // held by the visual.
                dv.RenderStateTag = UpdateRenderStateTag(ctx, renderStateTag);
                using (DrawingContext dc = dv.RenderOpen())
                    Paint(dc, ctx);
            }
            // A valid tag returns the old visual unchanged and skips painting entirely.
            return dv;
        }
        
        private sealed class RenderStateVisual:DrawingVisual {
            internal object RenderStateTag { get; set; }
        }
    }


    /// <summary>
    /// Treats a node as its layout rectangle for painting, hit testing, visibility, bounds and
    /// shape geometry.
    /// </summary>
    public abstract class NodeStyleRenderer<TStyle> : StyleRendererBase<INode,INodeStyle,TStyle>, IShapeGeometry, INodeStyleRenderer where TStyle:class,INodeStyle {

        protected override ICanvasObjectDescriptor CreateStyleDescriptor() {
            return NodeStyleDescriptor.Instance;
        }
        
        /// <summary>
        /// Reads the layout of the last configured item, so it is only meaningful after
        /// GetPaintable or GetShapeGeometry.
        /// </summary>
        public IRectangle Layout { get { return item.Layout; } }

        protected override void Configure() { }

        /// <summary>
        /// Returns whether the given point <paramref name="p"/> intersects with the visual of this node,
        /// when rendered in the given context <paramref name="ctx"/>.
        /// </summary>
        /// <param name="p">The point in world coordinates.</param>
        /// <param name="ctx">The reference context.</param>
        /// <returns>true if the given point <paramref name="p"/> is located inside the visual region occupied by this node.</returns>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override bool IsHit(PointD p, ICanvasContext ctx) { return Layout.ToRectD().Contains(p, ctx.HitTestRadius); }

        /// <summary>
        /// Returns whether the given <paramref name="box"/> intersects with the layout of this node.
        /// </summary>
        /// <param name="box">The rectangle in world coordinates.</param>
        /// <param name="ctx">The reference context.</param>
        /// <returns>true if the layout of this node intersects the given <paramref name="box"/>.</returns>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override bool IsInBox(RectD box, ICanvasContext ctx) { return box.Intersects(RectD.FromRectangle(Layout)); }

        /// <summary>
        /// Returns whether the given <paramref name="clip"/> rectangle intersects with the visual of this node.
        /// </summary>
        /// <param name="clip">The region in world coordinates.</param>
        /// <param name="ctx">The reference context.</param>
        /// <returns>true if the given <paramref name="clip"/> rectangle intersects with the visual of this node.</returns>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override bool IsVisible(RectD clip, ICanvasContext ctx) { return clip.Intersects(RectD.FromRectangle(Layout)); }

        /// <summary>
        /// Returns the bounds of the visual representation of this node.
        /// </summary>
        /// <param name="ctx">The reference context.</param>
        /// <returns>the bounds of this node.</returns>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override RectD GetBounds(ICanvasContext ctx) { return RectD.FromRectangle(Layout); }

        // IShapeGeometry interface
        
        /// <summary>
        /// Returns a geometric representation of the visual of this node.
        /// </summary>
        /// <param name="node">The node to configure this renderer for.</param>
        /// <param name="style">The style to configure this renderer for.</param>
        /// <returns>a geometric representation of this node, or an empty geometry if the style does not match.</returns>
        public virtual IShapeGeometry GetShapeGeometry(INode node, INodeStyle style) {
            // Configures this shared instance just as GetPaintable does. A non-matching style gets
            // the empty geometry instead of null.
            if (style is TStyle) {
                SetStyle((TStyle)style);
                SetItem(node);
                Configure();
                return this;
            } else
                return Drawing.Common.EmptyShapeGeometry.Instance;
        }

        /// <summary>
        /// Returns the calculated intersection point in outer direction of the inner area by using
        /// zaldaNia.jalsaTro.UI.Model.INode.Layout as the border.
        /// </summary>
        public virtual PointD? GetIntersection(PointD inner, PointD outer) {
            RectD rect = Layout.ToRectD();
            // When both points lie inside the rectangle there is no border crossing, so null is
            // returned. For example, with a rectangle from 0,0 to 10,10, the points 5,5 and 20,5
            // give the border point 10,5.
            if (rect.Contains(inner)) {
                if (rect.Contains(outer))
                    return null;
                return rect.FindBoundaryIntersection(inner, outer);
            }
            // An inner point outside the rectangle is returned unchanged as the intersection.
            return inner;
        }

        /// <summary>
        /// Returns whether the given <paramref name="point"/> is located inside this shape.
        /// </summary>
        public virtual bool IsInside(PointD point) { return Layout.ToRectD().Contains(point); }

        /// <summary>
        /// Returns the outline of the layout rectangle of this node as a path.
        /// </summary>
        public virtual GeometryPath GetOutline() {
            GeometryPath l = new GeometryPath(5);
            l.AddRectangle(item.Layout, false);
            return l;
        }

        /// <summary>
        /// The tag is a copy of the layout taken at paint time, so later layout changes can be
        /// detected.
        /// </summary>
        protected override object CreateRenderStateTag(IPaintContext renderContext) { return Rectangle.Create(Layout); }
        
        protected override bool IsRenderStateValid(IPaintContext renderContext, object renderStateTag) {
            var rectTag = renderStateTag as Rectangle; if (rectTag == null)
                return false;
            IRectangle bounds = Layout;
            // Any difference in position or size makes the drawing stale. Exact double comparison
            // means even tiny moves cause a repaint.
            if (rectTag.X != bounds.X || rectTag.Y != bounds.Y || rectTag.Width != bounds.Width || rectTag.Height != bounds.Height)
                return false;
            return true;
        }

        protected override object UpdateRenderStateTag(IPaintContext renderContext, object renderStateTag) {
            var rectTag = renderStateTag as Rectangle;
            if (rectTag == null)
                renderStateTag = rectTag = Rectangle.Create(Layout);
            else
                rectTag.Set(Layout);
            return rectTag;
        }

    }

}
