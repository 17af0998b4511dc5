using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using Rectangle = System.Windows.Shapes.Rectangle;
using IRectangle = zaldaNia.Canvas.Geometry.IRectangle;


namespace zaldaNia.jalsaTro.UI.Drawing
{
    /// <summary>
    /// Provides custom rendering for a node style strongly typed to a dedicated <see cref="INodeStyle"/> implementation.
    /// This option allows adding custom properties to the styles and the renderers.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
    public abstract class ShapedNodeStyleRendererBase<TNodeStyle>
        : AbstractNodeStyleRenderer<TNodeStyle> where TNodeStyle : class,INodeStyle {
        /// <summary>
        /// Gets the <see cref="Shape"/> instance whose geometry is used for hit testing, intersection
        /// calculation and the outline of the node.
        /// </summary>
        /// <seealso cref="ShapedNodeStyleRendererBase{TNodeStyle}.GetOutline"/>
        /// <seealso cref="ShapedNodeStyleRendererBase{TNodeStyle}.GetIntersection"/>
        protected abstract Shape GetOutlineShape([NotNull] TNodeStyle style );

        /// <summary>
        /// Provides the insets that are returned by the <see cref="IInsetsProvider{T}"/> this renderer yields in <see cref="Lookup"/>.
        /// </summary>
        /// <seealso cref="Lookup"/>
        /// <seealso cref="GetOutlineShape"/>
        protected abstract InsetsD GetInsets( [NotNull] TNodeStyle style );


        #region Support for the context lookup

        /// <summary>
        /// Returns the lookup that is queried first in <see cref="Lookup"/> and for the style specific implementations.
        /// </summary>
        /// <seealso cref="Lookup"/>
        protected abstract ITypeLookup GetContextLookup( [NotNull] TNodeStyle style );

        /// <summary>
        /// Queries the style's context lookup first and provides an <see cref="IInsetsProvider{T}"/>
        /// that uses <see cref="GetInsets"/>.
        /// </summary>
        /// <seealso cref="GetContextLookup"/>
        public override object Lookup( Type type ) {
            object result;
            // The style's context lookup wins over everything else, including the insets provider
            // and this renderer itself, so a style can replace any of them.
            if( ( result = GetContextLookup( style ).Lookup( item, type ) ) != null ) {
                return result;
            }
            if( type == typeof( IInsetsProvider<INode> ) ) {
                // A new provider is created per query and captures the style configured at this
                // moment, so later reconfiguration of this shared renderer does not change the
                // insets it reports.
                return new StyleInsetsProvider( this, style );
            } else {
                return base.Lookup( type );
            }
        }


        /// <summary>
        /// Adapts the abstract GetInsets of the enclosing renderer to IInsetsProvider; the node
        /// argument is ignored, the insets depend only on the captured style.
        /// </summary>
        private sealed class StyleInsetsProvider : IInsetsProvider<INode> {
            private readonly ShapedNodeStyleRendererBase<TNodeStyle> outer;
            private readonly TNodeStyle nodeStyle;

            public StyleInsetsProvider( ShapedNodeStyleRendererBase<TNodeStyle> outer, TNodeStyle nodeStyle ) {
                this.outer = outer;
                this.nodeStyle = nodeStyle;
            }
            #region Implementation of IInsetsProvider<INode>

            public InsetsD GetInsets( INode item ) {
                return outer.GetInsets(nodeStyle);
            }

            #endregion
        }

        #endregion

        #region Shape specific implementations

        /// <summary>
        /// Gets the shape geometry that the style's context lookup provides, or the one of the base implementation.
        /// </summary>
        /// <seealso cref="ShapedNodeStyleRendererBase{TStyle}.GetContextLookup"/>
        public override IShapeGeometry GetShapeGeometry(INode node, INodeStyle style) 
        {
            // A null from the context lookup falls back to the base implementation, so styles only
            // need to supply the parts they customize.
            return GetStyleImplementation<IShapeGeometry>(node,style) ?? base.GetShapeGeometry(node,style);
        }

        [CanBeNull]
        private T GetStyleImplementation<T>(INode node, INodeStyle style) where T:class{
            // Styles of another type have no context lookup here, so null is returned and the
            // caller falls back to the base implementation.
            if( style is TNodeStyle) {
                return GetContextLookup((TNodeStyle)style).Lookup(node, typeof(T)) as T;
            }
            return default(T);
        }


        /// <summary>
        /// Gets the box hit tester that the style's context lookup provides, or the one of the base implementation.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override IBoxHitTester GetMarqueeTestable(INode node, INodeStyle style) {
            return GetStyleImplementation<IBoxHitTester>(node, style) ?? base.GetMarqueeTestable(node, style);
        }

        /// <summary>
        /// Delegates to the base implementation.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override IVisibilityTest GetVisibilityTest(INode node, INodeStyle style) {
            return base.GetVisibilityTest(node, style);
        }

        /// <summary>
        /// Gets the bounds provider that the style's context lookup provides, or the one of the base implementation.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override IBoundsProvider GetBoundsProvider(INode node, INodeStyle style) {

            return GetStyleImplementation<IBoundsProvider>(node, style) ?? base.GetBoundsProvider(node, style);
        }
/// <summary>
        /// Returns <c>true</c> if the node layout bounds intersect with the clipping rectangle.
        /// </summary>

        /// <seealso cref="ShapedNodeStyleRendererBase{TStyle}.GetOutlineShape"/>
        /// <seealso cref="ShapedNodeStyleRendererBase{TStyle}.GetShapeGeometry"/>
        public override bool IsVisible(RectD clip, ICanvasContext ctx) 
        {
            // Only the layout rectangle is tested, not the outline or GetBounds, and Configure is
            // not called first, so anything drawn outside the layout does not make the node
            // visible.
            return clip.Intersects(RectD.FromRectangle(item.Layout));
        }

        /// <summary>
        /// Gets the hit testable that the style's context lookup provides, or the one of the base implementation.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override IHitTestable GetHitTestable(INode node, INodeStyle style) {
            return GetStyleImplementation<IHitTestable>(node, style) ?? base.GetHitTestable(node, style);
        }

        /// <summary>
        /// Returns <c>true</c> if the base implementation reports a hit and the specified world coordinates
        /// hit the geometry of the node's <see cref="ShapedNodeStyleRendererBase{TStyle}.GetOutlineShape"/>, if there is one.
        /// </summary>
        /// <seealso cref="ShapedNodeStyleRendererBase{TStyle}.GetOutlineShape"/>
        public override bool IsHit(PointD p, ICanvasContext ctx) {
            if( base.IsHit( p, ctx ) ) {
                // The base test must pass first; the outline only narrows the hit. A null outline
                // keeps the base result, so shapes without geometry hit on their whole area.
                GeometryPath outline = ShapeRenderUtil.GetShapeGeometry( GetOutlineShape(style), item.Layout );
                // Both the filled area and the outline path within the hit test radius count as a
                // hit, so thin or unfilled shapes can still be picked near their border.
                return outline == null || outline.Contains(p, ctx.HitTestRadius) || outline.PathContains(p, ctx.HitTestRadius);
            } else {
                return false;
            }
        }

        /// <summary>
        /// Returns <c>true</c> if the base implementation reports an intersection and the specified <c>box</c>
        /// contains the node's layout or intersects with the node's <see cref="ShapedNodeStyleRendererBase{TStyle}.GetOutlineShape"/>.
        /// </summary>
        /// <seealso cref="ShapedNodeStyleRendererBase{TStyle}.GetOutlineShape"/>
        public override bool IsInBox(RectD box, ICanvasContext ctx) {
            if( base.IsInBox( box, ctx ) ) {
                Shape outlineShape = GetOutlineShape(style);
                if (outlineShape == null) 
                {
                    // Without an outline shape the base result stands.
                    return true;
                }
                IRectangle layout = Layout;
                // A box that holds both the top left and bottom right corners holds the whole
                // layout and thus any outline inside it, which skips building the geometry.
                if( box.Contains( RectangleExtensions.GetLocation(layout) ) && box.Contains( RectangleExtensions.GetBottomRight(layout) ) ) {
                    return true;
                }
                // The primitive geometry is tried first; the general shape geometry is only built
                // when no primitive one exists.
                GeometryPath outline = ShapeRenderUtil.CreatePrimitiveGeometry(outlineShape, item.Layout);
                if (outline == null) {
                    GeometryPath shapeOutline = ShapeRenderUtil.GetShapeGeometry(GetOutlineShape(style), item.Layout);
                    return shapeOutline == null || shapeOutline.IntersectsRect(box, ctx.HitTestRadius);
                }
                return outline.IntersectsRect(box, ctx.HitTestRadius);
            } else {
                return false;
            }
        }

        /// <summary>
        /// Returns the intersection point of the ray given by <c>(inner, outer)</c> with the node's <see cref="ShapedNodeStyleRendererBase{TStyle}.GetOutlineShape"/>.
        /// </summary>
        /// <returns>The intersection point of the ray with the node outline or <c>null</c> if
        /// there is no intersection.</returns>
        /// <seealso cref="ShapedNodeStyleRendererBase{TStyle}.GetOutlineShape"/>
        /// <seealso cref="ShapedNodeStyleRendererBase{TStyle}.GetShapeGeometry"/>
        public override PointD? GetIntersection( PointD inner, PointD outer ) {
            Shape outlineShape = GetOutlineShape(style);
            if (outlineShape == null)
            {
                return base.GetIntersection( inner, outer );
            }
            // if ellipse
            if( outlineShape is Ellipse ) {
                Ellipse e = (Ellipse)outlineShape;
                // A filled ellipse exactly covers the layout, so the analytic ellipse intersection
                // matches the drawn outline without building a path.
                if( e.Stretch == Stretch.Fill ) {
                    RectD layout = RectangleExtensions.ToRectD(Layout);
                    return GeometryUtilities.GetEllipseIntersection( layout, inner, outer );
                }
            } else if( outlineShape is Rectangle ) {
                Rectangle r = (Rectangle)outlineShape;
                // Only a filled rectangle with no rounded corners coincides with the layout box;
                // rounded or otherwise stretched rectangles fall through to the path based test.
                if( r.Stretch == Stretch.Fill && r.RadiusX == 0 && r.RadiusY == 0 ) {
                    return RectangleExtensions.ToRectD(Layout).FindBoundaryIntersection( inner, outer );
                }
            }
            GeometryPath outline = ShapeRenderUtil.GetShapeGeometry(GetOutlineShape(style), item.Layout);
            if (outline == null) {
                return base.GetIntersection( inner, outer );
            }
            // The result is a fraction along the segment from inner to outer, with infinity
            // meaning no intersection. For example inner (0,0), outer (10,0) and 0.4 give the
            // point (4,0).
            double i = outline.GetDistanceToLine(inner, outer, 1);
            // Written as a negated comparison so that NaN also yields no intersection.
            if (!(i < double.PositiveInfinity)) {
                return default(PointD?);
            }
            double ix = inner.X + ((outer.X - inner.X) * i);
            double iy = inner.Y + ((outer.Y - inner.Y) * i);
            return new PointD(ix, iy);
        }

        /// <summary>
        /// Tests if the specified world coordinates point hits the outline shape.
        /// </summary>
        /// <seealso cref="ShapedNodeStyleRendererBase{TStyle}.GetOutlineShape"/>
        /// <seealso cref="ShapedNodeStyleRendererBase{TStyle}.GetIntersection"/>
        public override bool IsInside( PointD point ) {
            if( base.IsInside( point ) ) {
                Shape outlineShape = GetOutlineShape(style);
                if (outlineShape == null)  {
                    return true;
                }
                IRectangle layout = item.Layout;
                // if ellipse
                if( outlineShape is Ellipse ) {
                    Ellipse e = (Ellipse)outlineShape;
                    if( e.Stretch == Stretch.Fill ) {
                        // A filled ellipse covers the layout exactly, so the analytic test
                        // replaces the path geometry; the tolerance here is 0, unlike the 1 used
                        // for primitive geometry.
                        return GeometryUtilities.IsPointInEllipse( RectangleExtensions.ToRectD(layout), point, 0 );
                    }
                }
                GeometryPath outline = ShapeRenderUtil.CreatePrimitiveGeometry(outlineShape, item.Layout);
                if (outline != null) {
                    return outline.Contains(point, 1);
                }
                if( outlineShape is Rectangle ) {
                    Rectangle e = (Rectangle)outlineShape;
                    if( e.Stretch == Stretch.Fill ) {
                        // A filled rectangle covers the whole layout, which the base test has
                        // already accepted.
                        return true;
                    }
                }
                // The shape is laid out into a unit box before the base test is repeated; the base
                // test here does not use the shape, so the result equals the earlier base result.
                outlineShape.Measure(new Size(1, 1));
                outlineShape.Arrange(new Rect(0, 0, 1, 1));
                return base.IsInside(point);
            } else {
                return false;
            }
        }

        /// <summary>
        /// Returns the geometry of the outline shape, or the base implementation's outline if there is none.
        /// </summary>

        /// <seealso cref="ShapedNodeStyleRendererBase{TStyle}.GetOutlineShape"/>
        public override GeometryPath GetOutline() {
            Shape shape = GetOutlineShape(style);

            // A shape without geometry, including a null shape, uses the base outline.
            return ShapeRenderUtil.GetShapeGeometry(shape, item.Layout) ?? base.GetOutline();
        }

        #endregion


        #region PreferredSize support

        /// <summary>
        /// Computes the preferred size for the <see cref="ShapedNodeStyleRendererBase{TStyle}.Configure()">current configuration</see> of this renderer instance.
        /// </summary>
        /// <seealso cref="GetPreferredSize(INode, INodeStyle)"/>
        protected virtual SizeD GetPreferredSize()  {
            return GetPreferredSize(null);
        }

        /// <summary>
        /// Computes the preferred size for the <see cref="ShapedNodeStyleRendererBase{TStyle}.Configure()">current configuration</see> of this renderer instance.
        /// </summary>
        /// <seealso cref="GetPreferredSize(INode, INodeStyle)"/>
        protected virtual SizeD GetPreferredSize([CanBeNull] IPaintContext renderContext) {
            Visual visual = CreateVisual(renderContext);
            if( visual is FrameworkElement ) {
                // The visual is measured without size limits so that its desired size becomes the
                // preferred size.
                return CanvasControl.Measure(renderContext, (FrameworkElement) visual, new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            // Visuals that are not framework elements cannot be measured, so a fixed 30 by 30 size
            // is used.
            return new SizeD(30, 30);

        }

        /// <summary>
        /// Configures this renderer implementation with the given item and style and computes the <see cref="ShapedNodeStyleRendererBase{TStyle}.GetPreferredSize()">preferred size</see>
        /// of the visual it creates.
        /// </summary>
        /// <seealso cref="ShapedNodeStyleRendererBase{TStyle}.GetPreferredSize()"/>
        public virtual SizeD GetPreferredSize( [NotNull] INode node, [NotNull] INodeStyle style ) {
            // The style cast throws for styles that are not TNodeStyle. This reconfigures the
            // shared renderer, replacing any item and style set earlier.
            SetItem(node);
            SetStyle((TNodeStyle)style);
            Configure();
            return GetPreferredSize();
        }

        /// <summary>
        /// Same as <see cref="GetPreferredSize(INode, INodeStyle)"/> but also allows to specify a different render context for measuring the size.
        /// </summary>
        /// <seealso cref="GetPreferredSize(INode, INodeStyle)"/>
        public virtual SizeD GetPreferredSize( [NotNull] INode node, [NotNull] INodeStyle style, [CanBeNull] IPaintContext context ) {
            SetItem(node);
            SetStyle((TNodeStyle)style);
            Configure();
            return GetPreferredSize(context);
        }
        #endregion
    }
}
