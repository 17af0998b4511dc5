/*
 * Draws and tests a node as a box with rounded corners, a two-tone vertical gradient, two inset
 * strokes and an optional shadow. Each Get* factory method binds this one renderer to a node and
 * style by storing them in fields and returning itself. Later calls such as GetBounds, IsHit,
 * GetOutline or CreateVisual therefore act on whichever node was configured last. When the style
 * is not a BevelNodeStyle, a neutral fallback object is returned instead. Visuals are
 * CachedVisualControl instances, which rebuild their WPF child shapes only when appearance or size
 * changes and otherwise just reposition. Lookup hands out anchor, size-constraint and inset
 * helpers derived from the style's radius.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;

namespace zaldaNia.Graph.Styles
{
    /// <summary>
    /// Style type for nodes whose type is <see cref="BevelNodeStyle"/>.
    /// </summary>
    #pragma warning disable CS0618

    /// <exclude/>
    [Obsolete("See class BevelNodeStyle for more details.")]
    public class BevelNodeStyleRenderer : INodeStyleRenderer, IBoundsProvider, IHitTestable, IMarqueeTestable, IVisibilityTestable, IVisualCreator, IContext, IShapeGeometry
    {
        /// <summary>
        /// Both fields are written together by each Get* method, and only when the style is a
        /// BevelNodeStyle; every other member reads them, so they describe the most recently
        /// configured node.
        /// </summary>
        BevelNodeStyle style;
        INode node;

        [NotNull]
        protected BevelNodeStyle Style
        {
            get
            {
                return style;
            }
            set
            {
                style = value;
            }
        }

        [NotNull]
        protected INode Node
        {
            get
            {
                return node;
            }
            set
            {
                node = value;
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        virtual public IVisualCreator GetVisualCreator(INode node, IStyle style)
        {
            // The as-cast yields null both for other style types and for a null style, so either
            // case falls through to the fallback; the same check guards every Get* method below.
            var bevelNodeStyle = style as BevelNodeStyle;
            if (bevelNodeStyle != null)
            {
                Style = bevelNodeStyle;
                Node = node;
                // Discards the outline cached for the previously configured node; without this,
                // GetOutline would return the old node's path.
                OnConfigurationChanged();
                return this;
            }
            else
            {
                // Other style types get a shared renderer rather than this one, so the fields
                // above are left untouched.
                return EmptyStyleRenderer.Instance;
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        virtual public IBoundsProvider GetBoundsProvider(INode node, IStyle style)
        {
            var bevelNodeStyle = style as BevelNodeStyle;
            if (bevelNodeStyle != null)
            {
                Style = bevelNodeStyle;
                Node = node;
                OnConfigurationChanged();
                return this;
            }
            else
            {
                return NullBoundsProvider.Instance;
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        virtual public IHitTestable GetHitTestable(INode node, IStyle style)
        {
            var bevelNodeStyle = style as BevelNodeStyle;
            if (bevelNodeStyle != null)
            {
                Style = bevelNodeStyle;
                Node = node;
                OnConfigurationChanged();
                return this;
            }
            else
            {
                return DefaultHitTestable.Negative;
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        virtual public IMarqueeTestable GetMarqueeTestable(INode node, IStyle style)
        {
            var bevelNodeStyle = style as BevelNodeStyle;
            if (bevelNodeStyle != null)
            {
                Style = bevelNodeStyle;
                Node = node;
                OnConfigurationChanged();
                return this;
            }
            else
            {
                return DefaultMarqueeTestable.Negative;
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        virtual public IVisibilityTestable GetVisibilityTestable(INode node, IStyle style)
        {
            var bevelNodeStyle = style as BevelNodeStyle;
            if (bevelNodeStyle != null)
            {
                // No cache reset here, because visibility testing never reads the cached outline.
                Style = bevelNodeStyle;
                Node = node;
                return this;
            }
            else
            {
                return DefaultVisibilityTestable.Positive;
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        virtual public IContext GetContext(INode node, IStyle style)
        {
            var bevelNodeStyle = style as BevelNodeStyle;
            if (bevelNodeStyle != null)
            {
                Style = bevelNodeStyle;
                Node = node;
                return this;
            }
            else
            {
                return DefaultContext.Instance;
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        virtual public bool IsInBox(IInputModeContext context, RectD rectangle)
        {
            // Marquee selection tests only the node's layout rectangle, so a marquee touching just
            // the shadow does not select the node.
            var bounds = Layout;
            return rectangle.Intersects(new RectD(bounds));
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        virtual public bool IsVisible(ICanvasContext context, RectD rectangle)
        {
            // With a shadow, the shared shadow cache enlarges the layout to the shadow's extent,
            // so a node just outside the viewport still counts as visible when its shadow reaches
            // in.
            if (Style.DrawShadow) 
            {
                RectD bounds = LayoutUtil.ToRectD(Layout);
                RectD expandedRectangle = shadowCache.GetShadowBounds(bounds);
                return rectangle.Intersects(expandedRectangle);
            }
            else 
            {
                return rectangle.Intersects(new RectD(Layout));
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        virtual public RectD GetBounds(ICanvasContext context)
        {
            // Same enlargement as IsVisible, so the reported bounds, and any repaint area built
            // from them, cover the shadow too.
            if (Style.DrawShadow)
            {
                RectD bounds = LayoutUtil.ToRectD(Layout);
                return shadowCache.GetShadowBounds(bounds);
            }
            else 
            {
                return new RectD(Layout);
            }
        }

        public virtual IShapeGeometry GetShapeGeometry(zaldaNia.Graph.INode node, zaldaNia.Graph.Styles.IStyle style)
        {
            var bevelNodeStyle = style as BevelNodeStyle;
            if (bevelNodeStyle != null)
            {
                Style = bevelNodeStyle;
                Node = node;
                OnConfigurationChanged();
                return this;
            }
            else
            {
                return VoidShapeGeometry.Instance;
            }
        }

        [NotNull]
        public INodeLayout Layout
        {
            get
            {
                // Needs a prior Get* call with a BevelNodeStyle; until then Node is null and this
                // access throws a NullReferenceException.
                return Node.Layout;
            }
        }

        /// <summary>
        /// Gets the color provided by the style.
        /// </summary>
        protected virtual Color Color
        {
            get
            {
                return Style.Color;
            }
        }

        /// <summary>
        /// Gets the inset provided by the style.
        /// </summary>
        protected virtual double Inset {
            get{
                return Style.Inset;
            }
        }

        public virtual Visual CreateVisual(IRenderContext context)
        {
            // Color, Inset and Radius are read through virtual properties, so a subclass can vary
            // them per node without changing the drawing code.
            return new CachedVisualControl().Update(Color, Inset, Layout, Radius, Style.DrawShadow);
        }

        public virtual Visual UpdateVisual(IRenderContext context, Visual visual)
        {
            // A visual of any other type, including null, is replaced by a new control rather than
            // adapted.
            var control = visual as CachedVisualControl;
            if (control != null)
            {
                return control.Update(Color, Inset, Layout, Radius, Style.DrawShadow);
            }
            else
            {
                return CreateVisual(context);
            }
        }

        /// <summary>
        /// Resets the path and builds a rectangle with square top corners and curved bottom
        /// corners, each curve running through the corner point. xBev is capped at half the width
        /// so the two bottom curves cannot overlap; yBev is capped at the full height. Example:
        /// width 10, height 30, bevel 8 gives xBev 5 and yBev 8.
        /// </summary>
        internal static GraphicsPath ApplyBeveledRectangle(GraphicsPath path, double x, double y, double width, double height, double bevel)
        {
            path.Reset();
            double xBev = Math.Min(width * 0.5, bevel);
            double yBev = Math.Min(height, bevel);
            path.StartFigure(x, y);
            path.LineTo(x + width, y);
            path.LineTo(x + width, y + height - yBev);
            path.ArcTo(x + width, y + height, x + width - xBev, y + height);
            path.LineTo(x + xBev, y + height);
            path.ArcTo(x, y + height, x, y + height - yBev);
            path.Close();
            return path;
        }

        /// <summary>
        /// Mirror image of ApplyBeveledRectangle: curved top corners and a square bottom, with the
        /// same limits on the bevel.
        /// </summary>
        internal static GraphicsPath ApplyBeveledRectangle2(GraphicsPath path, double x, double y, double width, double height, double bevel)
        {
            path.Reset();
            double xBev = Math.Min(width * 0.5, bevel);
            double yBev = Math.Min(height, bevel);
            path.StartFigure(x, y + yBev);
            path.ArcTo(x, y, x + xBev, y);
            path.LineTo(x + width - xBev, y);
            path.ArcTo(x + width, y, x + width, y + yBev);
            path.LineTo(x + width, y + height);
            path.LineTo(x, y + height);
            path.Close();
            return path;
        }

        /// <summary>
        /// Called whenever the renderer has been configured for a node and style;
        /// discards the cached outline.
        /// </summary>
        protected virtual void OnConfigurationChanged()
        {
            // A null cache makes the next GetOutline call rebuild the path from the current layout
            // and radius.
            bevelShadow = null;
        }

        /// <summary>
        /// Outline built by GetOutline; it stays valid until the renderer is reconfigured.
        /// </summary>
        GraphicsPath bevelShadow;

        /// <summary>
        /// Gets the radius to be used when beveling corners.
        /// </summary>
        protected virtual double Radius
        {
            get
            {
                return Style.Radius;
            }
        }

        public virtual PointD? GetIntersection(PointD p, PointD c)
        {
            // Intersection, inside and hit tests all use the layout rectangle with corners rounded
            // by Radius, the same shape that GetOutline returns.
            return PolygonUtil.FindIntersection(p, c, Layout, Radius);
        }

        public virtual bool IsInside(PointD point)
        {
            return PolygonUtil.IsInside(point, Layout, Radius);
        }

        public virtual bool IsHit(IInputModeContext context, PointD p)
        {
            // The context's HitTestRadius widens the test, so clicks slightly outside the rounded
            // outline still count.
            return PolygonUtil.IsHit(p, Layout, Radius, context.HitTestRadius);
        }

        public virtual GraphicsPath GetOutline()
        {
            // The path is built at most once per configuration; repeated calls for the same node
            // return the same instance.
            if (bevelShadow != null) return bevelShadow;
            var bounds = Layout;
            return bevelShadow = GraphicsPath.GetRectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height, Radius);
        }

        public virtual object Lookup(Type type)
        {
            // An anchor provider is created only when PruneLayoutToVisualBounds is on and a style
            // is configured; otherwise the remaining branches are checked.
            if (type == typeof(IAnchorProvider) && PruneLayoutToVisualBounds && Style != null)
            {
                return new AnchorProvider(Style, Node);
            }
            else if (type == typeof(INodeSizeConstraintProvider)) {
                // The size-constraint and inset providers are new objects on every call and keep a
                // reference to the current Style.
                return new NodeSizeConstraintProvider(Style);
            }
            else if (type == typeof(INodeInsetsProvider)) {
                return new NodeInsetProvider(Style);
            }else if(type.IsInstanceOfType(this))
            {
                OnConfigurationChanged();
                return this;
            }
            else
            {
                // Unsupported types yield null.
                return null;
            }
        }

        /// <summary>
        /// Starts false, matching the DefaultValue attribute on the property, so anchor providers
        /// are off unless enabled.
        /// </summary>
        bool pruneLayoutToVisualBounds = false;

        [DefaultValue(false)]
        public bool PruneLayoutToVisualBounds
        {
            get => pruneLayoutToVisualBounds;
            set => pruneLayoutToVisualBounds = value;
        }
        
        /// <summary>
        /// Static, so every renderer and visual shares one cache of shadow bounds and shadow
        /// shapes, keyed by the rounding radius.
        /// </summary>
        static RoundingCache shadowCache = new RoundingCache();
        
        /// <summary>
        /// WPF container for one node's shapes that keeps the values it was last built from, so
        /// repeated updates with unchanged appearance avoid rebuilding the children.
        /// </summary>
        internal sealed class CachedVisualControl : CachedVisualShapeControl
        {
            /// <summary>
            /// The old* fields and rounding hold the values the current children were built from;
            /// Update compares new input against them.
            /// </summary>
            Color oldColor;
            double oldInset;
            double rounding;
            bool oldDrawShadow;
            RoundedUnitShape shadowShape;

            /// <summary>
            /// Holds only the size the children were built for; the node's position is applied to
            /// the control via SetRect.
            /// </summary>
            readonly MutableRectangle layout = new MutableRectangle();
            /// <summary>
            /// A single shadow visual is reused across rebuilds; its children are replaced rather
            /// than the visual itself.
            /// </summary>
            readonly ShadowVisual shadowPath = new ShadowVisual();

            public CachedVisualControl()
            {
                // Fixing left-to-right flow keeps the drawing from being mirrored inside a
                // right-to-left container.
                FrameworkElement.SetFlowDirection(this, FlowDirection.LeftToRight);
            }
            
            internal CachedVisualControl Update(Color color, double inset, INodeLayout rect, double r, bool drawShadow)
            {
                // The control is rebuilt only when appearance or size changes. Dragging a node
                // changes only X and Y, so it takes the cheaper else branch, which just moves the
                // existing shapes.
                if (color != oldColor || inset != oldInset || rounding != r || drawShadow != oldDrawShadow || layout.Width != rect.Width || layout.Height != rect.Height)
                {
                    oldColor = color;
                    oldInset = inset;
                    oldDrawShadow = drawShadow;
                    rounding = r;
                    LayoutUtil.SetTo(layout, rect);
                    // Old shapes are cleared first so a rebuild does not stack new ones on top of
                    // them.
                    Children.Clear();
                    Create();
                    VisualUtil.SetArranged(this, false);
                    VisualUtil.SetRect(this, (Rect)LayoutUtil.ToRectD(rect));
                }
                else
                {
                    VisualUtil.SetRect(this, (Rect)LayoutUtil.ToRectD(rect));
                }
                return this;
            }

            void Create()
            {
                // Shapes are laid out in local coordinates starting at the origin; the node's
                // absolute position comes from SetRect on the control.
                var x = 0d;
                var y = 0d;
                var w = layout.Width;
                var h = layout.Height;

                // The shadow is added before the fill and strokes, so it comes first among the
                // children.
                if (oldDrawShadow)
                {
                    AddShadowPath(shadowPath, 0, 0, w, h);
                    Add(shadowPath);
                }
                else
                {
                    // Without a shadow, the reused shadow visual is emptied so that a shadow from
                    // an earlier build does not linger.
                    shadowPath.Children.Clear();
                }

                // Builds a top-to-bottom gradient, from relative point (0,0) to (0,1). The upper
                // half blends between two mixes of white and the node color. The two stops at
                // offset 0.5 create a hard edge where the plain color takes over for the lower
                // half. Freezing the brush makes it immutable.
                var brush = new LinearGradientBrush();
                var gsc = new GradientStopCollection();
                gsc.Add(new GradientStop { Color = ColorUtilities.Interpolate(Colors.White, oldColor, 0.75), Offset = 0d });
                gsc.Add(new GradientStop { Color = ColorUtilities.Interpolate(Colors.White, oldColor, 0.2f), Offset = 0.5d });
                gsc.Add(new GradientStop { Color = oldColor, Offset = 0.5d });
                gsc.Add(new GradientStop { Color = oldColor, Offset = 1d });
                brush.GradientStops = gsc;
                brush.StartPoint = new Point(0, 0);
                brush.EndPoint = new Point(0, 1);
                brush.Freeze();

                var edge = new System.Windows.Shapes.Rectangle
                {
                    Width = w,
                    Height = h,
                    RadiusX = rounding,
                    RadiusY = rounding,
                    Fill = brush,
                    AllowDrop = true
                };
                VisualUtil.SetRect(edge, new Rect(x, y, w, h));
                Add(edge);

                // Inner highlight: a 2-pixel stroke in a lightened tint, inset by oldInset and
                // placed one pixel up and to the left. Example: w 100 and inset 4 give width 94 at
                // x 3. The corner radius shrinks by the inset so the corners stay concentric.
                // Math.Max keeps sizes and radii from going negative, which WPF would reject.
                var color1 = new SolidColorBrush(ColorUtilities.Interpolate(oldColor, Colors.White, 0.15f));
                var r1 = new System.Windows.Shapes.Rectangle
                {
                    Width = Math.Max(0, w - oldInset - oldInset + 2),
                    Height = Math.Max(0, h - oldInset - oldInset + 2),
                    RadiusX = Math.Max(0, rounding - oldInset),
                    RadiusY = Math.Max(0, rounding - oldInset),
                    Stroke = color1,
                    StrokeThickness = 2.0f,
                    AllowDrop = true
                };
                VisualUtil.SetRect(r1, new Rect((x + oldInset) - 1, (y + oldInset) - 1, r1.Width, r1.Height));
                Add(r1);

                var color2 = new SolidColorBrush(oldColor);
                // Second inset stroke: 1 pixel wide in the plain color, offset by half a pixel.
                // Example: w 100 and inset 4 give width 93 at x 3.5.
                var r2 = new System.Windows.Shapes.Rectangle
                {
                    Width = Math.Max(0, w - oldInset - oldInset + 1),
                    Height = Math.Max(0, h - oldInset - oldInset + 1),
                    RadiusX = Math.Max(0, rounding - oldInset),
                    RadiusY = Math.Max(0, rounding - oldInset),
                    Stroke = color2,
                    StrokeThickness = 1.0f,
                    AllowDrop = true
                };
                VisualUtil.SetRect(r2, new Rect((x + oldInset) - 0.5, (y + oldInset) - 0.5, r2.Width, r2.Height));
                Add(r2);
            }

            private void AddShadowPath(ShadowVisual target, double x, double y, double w, double h)
            {
                // A shadow shape is only fetched again when the rounding changes. Old children are
                // always cleared, so shadow layers do not pile up when the node is redrawn.
                if (shadowShape == null || !shadowShape.MatchRadius(rounding))
                {
                    shadowShape = BevelNodeStyleRenderer.shadowCache.GetShape(rounding);
                }
                target.Children.Clear();
                shadowShape.AddPath(target, x, y, w, h);
            }
        }

        /// <summary>
        /// Exposes one draggable point on the node's top edge, Radius units to the right of its
        /// left edge. Dragging it edits the style's Radius, which changes every node that shares
        /// this style instance.
        /// </summary>
        class AnchorProvider : IAnchorProvider, IHandleProvider, IPoint
        {
            private readonly BevelNodeStyle style;
            private readonly INode node;

            internal AnchorProvider(BevelNodeStyle style, INode node)
            {
                this.style = style;
                this.node = node;
            }

            public double X
            {
                get
                {
                    return node.Layout.X + style.Radius;
                }
                set
                {
                    // The radius becomes the horizontal distance from the node's left edge and
                    // never drops below Inset. Example: with X 100 and Inset 3, a drag to 110
                    // gives radius 10, and a drag to 101 gives 1, which is raised to 3.
                    double v = value - node.Layout.X;
                    if (v < style.Inset)
                    {
                        v = style.Inset;
                    }
                    style.Radius = v;
                }
            }

            /// <summary>
            /// Y always follows the node's top edge and assigned values are discarded, so the
            /// handle moves only horizontally.
            /// </summary>
            public double Y
            {
                get
                {
                    return node.Layout.Y;
                }
                set
                {
                }
            }

            public IEnumerable<IHandle> GetHandles(IInputModeContext context)
            {
                // Exactly one resize handle, shown with a hand cursor.
                return new SingletonEnumerable<IHandle>(new DragHandle(this, HandleTypes.Resize, Cursors.Hand));
            }
        }

        class NodeSizeConstraintProvider : INodeSizeConstraintProvider
        {
            private readonly BevelNodeStyle style;

            internal NodeSizeConstraintProvider(BevelNodeStyle style)
            {
                this.style = style;
            }

            public SizeD GetMinimumSize(INode node)
            {
                // Leaves room for both rounded corners plus one pixel. Example: radius 5 gives a
                // 12 by 12 minimum.
                double d = style.Radius * 2 + 2;
                return new SizeD(d, d);
            }

            public SizeD GetMaximumSize(INode node)
            {
                // No upper limit on node size and no required enclosed area.
                return SizeD.Infinite;
            }

            public RectD GetMinimumEnclosedArea(INode node)
            {
                return RectD.Empty;
            }
        }

        class NodeInsetProvider : INodeInsetsProvider {
            private readonly BevelNodeStyle style;

            internal NodeInsetProvider(BevelNodeStyle style) {
                this.style = style;
            }

            public InsetsD GetInsets(INode node) {
                // The same inset on all four sides, one more than the radius. Example: radius 5
                // gives insets of 6.
                return new InsetsD(style.Radius + 1);
            }
        }
    }
}
#pragma warning restore CS0618
