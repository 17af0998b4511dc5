using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;
using zaldaNia.Graph;
using System.Reflection;

namespace zxGs
{
    /// <summary>
    /// Renderer class for the <see cref="NodeControlNodeStyle"/>.
    /// </summary>
    public class NodeControlNodeStyleRenderer : Nxna, MxnN, Lx1I, v3CP, ixDF, DxDI, ix1k, VxaX, mx2Q
    {
        /// <summary>
        /// Holds the style of the most recent Get* call; every test and rendering method reads it,
        /// so one instance serves only one node and style at a time.
        /// </summary>
        private NodeControlNodeStyle style;
        private INode node;

        /// <summary>
        /// The style instance that was last used for interface calls.
        /// </summary>
        [Fxfb]
        protected NodeControlNodeStyle Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }

        /// <summary>
        /// The node instance that was last used for interface calls.
        /// </summary>
        [Fxfb]
        protected INode Node
        {
            get
            {
                return this.node;
            }
            set
            {
                this.node = value;
            }
        }

        /// <summary>
        /// A hook for initializing further fields before rendering code is executed.
        /// </summary>
        /// <remarks>
        /// The default implementation does nothing.
        /// </remarks>
        protected virtual void Configure()
        {
        }

        /// <summary>
        /// Initializes and stores the given parameters in the respective local fields.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual mx2Q GetVisualCreator(INode node, Fxkm style)
        {
            if (style is NodeControlNodeStyle actualStyle)
            {
                this.Style = actualStyle;
                this.Node = node;
                this.Configure();
                return this;
            }
            return fx2C.Ex2q;
        }

        /// <summary>
        /// Initializes and stores the given parameters in the respective local fields.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual v3CP GetVisibilityTestable(INode node, Fxkm style)
        {
            if (style is NodeControlNodeStyle actualStyle)
            {
                this.Style = actualStyle;
                this.Node = node;
                return this;
            }
            return B375.p379;
        }

        /// <summary>
        /// Initializes and stores the given parameters in the respective local fields.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual VxaX GetContext(INode node, Fxkm style)
        {
            if (style is NodeControlNodeStyle actualStyle)
            {
                this.Style = actualStyle;
                this.Node = node;
                return this;
            }
            return hx8r.ix82;
        }

        /// <summary>
        /// Determines whether the given node's bounds intersect with the specified rectangle.
        /// </summary>
        /// <remarks>
        /// This implementation uses <see cref="Layout"/>.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool IsVisible(rxOl context, RectD rectangle)
        {
            GxoV layout = Layout;
            return rectangle.Pxrv(new RectD(layout));
        }

        /// <summary>
        /// Queries the bounds of the given node.
        /// </summary>
        /// <remarks>
        /// This implementation uses <see cref="Layout"/>.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual RectD GetBounds(rxOl context)
        {
            return new RectD(this.Layout);
        }

        /// <summary>
        /// With inner outside the bounds, inner itself is returned; with both points inside, there
        /// is no crossing and null is returned; otherwise the segment's crossing with the bounds
        /// rectangle is computed.
        /// </summary>
        private PointD? GetBoundsIntersection(PointD inner, PointD outer)
        {
            RectD bounds = mxor.cxoI(this.Layout);
            return bounds.ExrU(inner, 0.0)
                ? bounds.ExrU(outer, 0.0)
                    ? (PointD?)null
                    : bounds.Oxrk(inner, outer)
                : (PointD?)inner;
        }

        /// <summary>
        /// Gets the layout of the current node.
        /// </summary>
        [Fxfb]
        public GxoV Layout
        {
            get
            {
                return this.node.Layout;
            }
        }

        /// <summary>
        /// Creates the <see cref="NodeControl"/> as specified in the <see cref="Style"/>.
        /// </summary>
        public virtual Visual CreateVisual(BxAn context)
        {
            var control = this.style.CreateControl(context, this.node);
            control.InitializeFrom(context, this.node, this.style);
            dxTS.axTM<System.Windows.Style>(control, this.style.z0U6(context, this.node));
            return control;
        }

        /// <summary>
        /// Updates the existing <see cref="NodeControl"/> if its style is still current, otherwise creates a new one.
        /// </summary>
        public virtual Visual UpdateVisual(BxAn context, Visual oldVisual)
        {
            if (oldVisual is NodeControl control && Equals(dxTS.RxTB<System.Windows.Style>(control), this.style.z0U6(context, this.node)))
            {
                control.UpdateFor(context, this.node, this.style);
                return control;
            }

            return this.CreateVisual(context);
        }

        /// <summary>
        /// Gets the shape geometry for the given node and style.
        /// </summary>
        /// <remarks>
        /// An implementation found in the style's context lookup takes precedence over this instance.
        /// </remarks>
        public virtual MxnN a04t(INode node, Fxkm style)
        {
            MxnN shapeGeometry = this.LookupFromStyle<MxnN>(node, style);
            if (shapeGeometry != null)
                return shapeGeometry;

            if (style is NodeControlNodeStyle actualStyle)
            {
                this.Style = actualStyle;
                this.Node = node;
                this.Configure();
                return this;
            }
            return VoidShapeGeometry.Instance;
        }

        private T LookupFromStyle<T>(INode node, Fxkm style) where T : class
        {
            return style is NodeControlNodeStyle nodeStyle
                ? this.GetContextLookup(nodeStyle).Lookup(node, typeof(T)) as T
                : null;
        }

        /// <summary>
        /// Gets the marquee testable for the given node and style.
        /// </summary>
        /// <remarks>
        /// An implementation found in the style's context lookup takes precedence over this instance.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual ixDF GetMarqueeTestable(INode node, Fxkm style)
        {
            ixDF processor = this.LookupFromStyle<ixDF>(node, style);
            if (processor != null) return processor;

            if (style is NodeControlNodeStyle actualStyle)
            {
                this.Style = actualStyle;
                this.Node = node;
                this.Configure();
                return this;
            }
            return i37l.Q37o;
        }

        /// <summary>
        /// Gets the bounds provider for the given node and style.
        /// </summary>
        /// <remarks>
        /// An implementation found in the style's context lookup takes precedence over this instance.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual Lx1I GetBoundsProvider(INode node, Fxkm style)
        {
            Lx1I provider = this.LookupFromStyle<Lx1I>(node, style);
            if (provider != null) return provider;

            if (style is NodeControlNodeStyle actualStyle)
            {
                this.Style = actualStyle;
                this.Node = node;
                this.Configure();
                return this;
            }
            return kxT5.QxT9;
        }

        /// <summary>
        /// Gets the hit testable for the given node and style.
        /// </summary>
        /// <remarks>
        /// An implementation found in the style's context lookup takes precedence over this instance.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual ix1k GetHitTestable(INode node, Fxkm style)
        {
            ix1k tester = this.LookupFromStyle<ix1k>(node, style);
            if (tester != null) return tester;

            if (style is NodeControlNodeStyle actualStyle)
            {
                this.Style = actualStyle;
                this.Node = node;
                this.Configure();
                return this;
            }
            return Vxka.Yxkf;
        }

        /// <summary>
        /// Determines whether the given location hits the node.
        /// </summary>
        /// <remarks>
        /// The location is tested against the layout first and then against the outline of the style's outline shape, if any.
        /// </remarks>
        public virtual bool IsHit(ex9E context, PointD location)
        {
            if (!mxor.sxoX(this.Layout.X, this.Layout.Y, this.Layout.Width, this.Layout.Height, location.X, location.Y, context.R0Zr))
                return false;

            // The outline is built against the current layout, so a cached shape can't lag behind
            // a moved or resized node.
            dxfu outline = n37Q.I377(this.GetOutlineShape(this.style), this.node.Layout);
            // With no outline shape the layout test alone decides, so the whole rectangle counts
            // as hit.
            if (outline == null)
                return true;
            // The location passes if it lies inside the outline or within the hit-test radius of
            // its edge, so clicks just outside the outline still hit.
            if (outline.Nxds(location, context.R0Zr))
                return true;
            return outline.nxLV(location, context.R0Zr);
        }

        /// <summary>
        /// Determines whether the node lies in the given box.
        /// </summary>
        /// <remarks>
        /// The box is tested against the layout first and then against the outline of the style's outline shape, if any.
        /// </remarks>
        public virtual bool IsInBox(ex9E context, RectD box)
        {
            // A box that misses the layout can't touch the outline either, so the outline work is
            // skipped.
            if (!box.Pxrv(mxor.cxoI(this.Layout)))
                return false;

            var outline = this.GetOutlineShape(this.style);
            if (outline == null)
                return true;
            GxoV layout = this.Layout;
            // If the box holds two opposite corners of the layout, it holds the whole layout and
            // therefore the outline inside it.
            if (box.ExrU(mxor.Rxoi(layout), 0.0) && box.ExrU(mxor.bxoA(layout), 0.0))
                return true;

            // The path built from the shape is tried first; when it can't be built, the outline
            // geometry of the shape is used instead.
            dxfu path = n37Q.S37U(outline, this.node.Layout);
            if (path != null)
            {
                return path.QxLK(box, context.R0Zr);
            }
            return n37Q.I377(this.GetOutlineShape(this.style), this.node.Layout).QxLK(box, context.R0Zr);
        }

        /// <summary>
        /// Determines whether the node intersects the given lasso path.
        /// </summary>
        /// <remarks>
        /// The lasso path is tested against the layout first and then against the outline of the style's outline shape, if any.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool IsInPath(ex9E context, dxfu lassoPath)
        {
            RectD bounds = new RectD(Layout);
            // A lasso that misses the layout rectangle can't reach the outline, so the cheaper
            // test runs first.
            if (!lassoPath.DxLx((GxoV)bounds, context.R0Zr))
                return false;

            var outline = GetOutlineShape(this.style);
            if (outline == null)
                return true;
            // Both opposite corners inside the lasso mean the whole layout, and therefore the
            // outline, is enclosed.
            if (lassoPath.bxdD(mxor.Rxoi((GxoV)bounds)) && lassoPath.bxdD(mxor.bxoA((GxoV)bounds)))
                return true;

            var path = n37Q.S37U(outline, this.Layout);
            if (path == null)
            {
                path = n37Q.I377(outline, (GxoV)bounds);
            }

            // Both paths are turned into WPF geometries so that fill containment (outline inside
            // the lasso) and stroke containment (outline crossing the lasso line) can both be
            // checked within the hit-test radius.
            System.Windows.Media.Geometry lassoGeometry = lassoPath.dxdx(new HxlH(), PV10.Curves);
            System.Windows.Media.Geometry outlineGeometry = path.dxdx(new HxlH(), PV10.Curves);
            return lassoGeometry.FillContainsWithDetail(outlineGeometry, context.R0Zr, ToleranceType.Absolute) != IntersectionDetail.Empty ||
                   lassoGeometry.StrokeContainsWithDetail(zaldaNia.Controls.Pens.Black, outlineGeometry, context.R0Zr, ToleranceType.Absolute) != IntersectionDetail.Empty;
        }

        /// <summary>
        /// Calculates the intersection of the line segment between the given points with the node's outline.
        /// </summary>
        /// <remarks>
        /// Filled ellipses and filled rectangles without rounded corners are handled directly;
        /// other shapes use the outline path of the style's outline shape.
        /// </remarks>
        public virtual PointD? v09M(PointD inner, PointD outer)
        {
            var outline = GetOutlineShape(this.style);
            if (outline == null)
            {
                return this.GetBoundsIntersection(inner, outer);
            }
            // A filled ellipse exactly matches the ellipse inscribed in the layout, so its
            // crossing is solved directly and no path is built.
            if (outline is System.Windows.Shapes.Ellipse && outline.Stretch == Stretch.Fill)
            {
                return Oxrf.exrl(mxor.cxoI(this.Layout), inner, outer);
            }
            // A filled rectangle with no corner radii is the layout rectangle itself; with rounded
            // corners it falls through to the general path.
            if (outline is System.Windows.Shapes.Rectangle rect && rect.Stretch == Stretch.Fill && rect.RadiusX == 0 && rect.RadiusY == 0)
            {
                RectD r = mxor.cxoI(this.Layout);
                return r.Oxrk(inner, outer);
            }

            dxfu geometry = n37Q.I377(this.GetOutlineShape(this.style), this.node.Layout);
            if (geometry == null) return this.GetBoundsIntersection(inner, outer);
            // The returned position is a fraction along inner to outer; for example 0.25 on
            // (0,0)-(40,0) gives (10,0). Infinity means the segment never meets the outline.
            double position = geometry.mxdg(inner, outer, 1);
            if (!(position < double.PositiveInfinity))
            {
                return null;
            }

            double x = inner.X + (outer.X - inner.X) * position;
            double y = inner.Y + (outer.Y - inner.Y) * position;
            return new PointD(x, y);
        }

        /// <summary>
        /// Determines whether the given point lies inside the node's outline.
        /// </summary>
        public virtual bool V09B(PointD location)
        {
            RectD bounds = mxor.cxoI(this.Layout);
            // Points outside the layout can't lie inside any outline drawn within it.
            if (!bounds.ExrU(location, 0.0))
                return false;

            var outline = this.GetOutlineShape(this.style);
            if (outline == null)
                return true;
            GxoV layout = this.node.Layout;
            if (outline is System.Windows.Shapes.Ellipse && outline.Stretch == Stretch.Fill)
                return Oxrf.lxry(mxor.cxoI(layout), location, 0.0);
            dxfu path = n37Q.S37U(outline, this.node.Layout);
            if (path != null)
                return path.Nxds(location, 1.0);
            // With no path, a filled rectangle covers the whole layout, and the point already
            // passed the bounds test.
            if (outline is System.Windows.Shapes.Rectangle && outline.Stretch == Stretch.Fill)
                return true;
            // The shape is given a 1 by 1 layout pass; the result then rests only on the layout
            // bounds check.
            outline.Measure(new Size(1, 1));
            outline.Arrange(new Rect(0, 0, 1, 1));

            bounds = mxor.cxoI(this.Layout);
            return bounds.ExrU(location, 0.0);
        }

        /// <summary>
        /// Gets the outline path of the node.
        /// </summary>
        /// <remarks>
        /// Uses the outline of the style's outline shape or, if there is none, the node's layout rectangle.
        /// </remarks>
        public virtual dxfu D09b()
        {
            dxfu geometry = n37Q.I377(GetOutlineShape(this.style), this.node.Layout);
            if (geometry != null) return geometry;

            // With no outline shape, the layout rectangle is returned as a closed path.
            dxfu path = new dxfu(4);
            path.VxdB(this.node.Layout, false);
            return path;
        }

        /// <summary>
        /// Queries the preferred size of the node with the provided style, unrestricted by any
        /// bounds of a possibly surrounding container that the node instance may be contained in.
        /// </summary>
        /// <remarks>
        ///   Defaults to calling <see cref="GetPreferredSize(BxAn)"/> without a context.
        ///   </remarks>
        /// <param name="node">The node instance to query, may be null.</param>
        /// <param name="style">The style instance to query.</param>
        /// <returns>The preferred size of the node with the provided style.</returns>
        public virtual SizeD GetPreferredSize([Fxfb] INode node, [Fxfb] Fxkm style)
        {
            Node = node;
            // The cast throws if the style is not a NodeControlNodeStyle, unlike the Get* methods,
            // which fall back instead.
            Style = (NodeControlNodeStyle)style;
            Configure();
            return GetPreferredSize((BxAn)null);
        }

        /// <summary>
        /// Queries the preferred size of the node with the provided style, unrestricted by any
        /// bounds of a possibly surrounding container that the node instance may be contained in
        /// in the canvas surface described by the context.
        /// </summary>
        /// <param name="context">The context to use.</param>
        /// <param name="node">The node instance to query, may be null.</param>
        /// <param name="style">The style instance to query.</param>
        /// <returns>The preferred size of the node with the provided style.</returns>
        public virtual SizeD GetPreferredSize([CanBeNull] BxAn context, [Fxfb] INode node, [Fxfb] Fxkm style)
        {
            Node = node;
            Style = (NodeControlNodeStyle)style;
            Configure();
            return GetPreferredSize(context);
        }
        /// <summary>
        /// Gets the outline shape of the style.
        /// </summary>
        /// <param name="style">The style to query the value from.</param>
        /// <returns><code>style.OutlineShape</code></returns>
        [CanBeNull]
        protected virtual System.Windows.Shapes.Shape GetOutlineShape([Fxfb] NodeControlNodeStyle style)
        {
            return style.OutlineShape;
        }
        /// <summary>
        /// Queries the value of the <see cref="NodeControlNodeStyle.Insets"/> property from the provided style.
        /// </summary>
        /// <param name="style">The style to query the value from.</param>
        /// <returns>The value of the <see cref="NodeControlNodeStyle.Insets"/> property from the provided style.</returns>
        protected virtual InsetsD GetInsets([Fxfb] NodeControlNodeStyle style)
        {
            return style.Insets;
        }
        /// <summary>
        /// Queries the value of the <see cref="NodeControlNodeStyle.ContextLookup"/> property from the provided style.
        /// </summary>
        /// <param name="style">The style to query the value from.</param>
        /// <returns>The value of the <see cref="NodeControlNodeStyle.ContextLookup"/> property from the provided style.</returns>
        [Fxfb]
        protected virtual px8l GetContextLookup([Fxfb] NodeControlNodeStyle style)
        {
            return style.ContextLookup;
        }
        /// <summary>
        /// Gets additional information about the current node using the specified type.
        /// </summary>
        /// <returns>The value found in the style's context lookup, if any.
        /// Otherwise an insets provider, this instance, or a size constraint provider if the style
        /// has a minimum size, depending on the queried type; <see langword="null"/> otherwise.</returns>
        public virtual object Lookup(Type type)
        {
            // Entries in the style's context lookup always win over the built-in answers below.
            object lookup = this.GetContextLookup(this.style).Lookup(this.node, type);
            if (lookup != null)
                return lookup;
            if (type == typeof(P3Gr))
                return new InsetsProvider(this, this.style);
            // Any interface this renderer implements is served by the renderer itself, after
            // Configure runs for the current node.
            if (type.IsInstanceOfType(this))
            {
                this.Configure();
                return this;
            }
            if (type == typeof(LxsH))
            {
                // A size constraint is offered only when a minimum size is set; the maximum is
                // left unbounded.
                SizeD minimumSize = this.GetMinimumSize(this.style);
                if (minimumSize != SizeD.Empty)
                    return new SizeConstraintProvider(
                        (fxog) minimumSize,
                        (fxog) SizeD.Infinite,
                        null);
            }
            return null;
        }
        
        /// <summary>
        /// Queries the value of the <see cref="NodeControlNodeStyle.MinimumSize"/> property from the provided style.
        /// </summary>
        /// <param name="style">The style to query the value from.</param>
        /// <returns>The value of the <see cref="NodeControlNodeStyle.MinimumSize"/> property from the provided style.</returns>
        protected virtual SizeD GetMinimumSize([Fxfb] NodeControlNodeStyle style)
        {
            return style.MinimumSize;
        }

        /// <summary>
        /// Returns the preferred size of the control that will be created for this style.
        /// </summary>
        /// <param name="context">The context in which the control for this style is supposed to be displayed; a default context is used if it is null.</param>
        /// <returns>The measured size of the created control, or a default size if no framework element is created.</returns>
        protected virtual SizeD GetPreferredSize([CanBeNull] BxAn context)
        {
            if (context == null)
            {
                context = new rVMV(null);
            }
            // This 30 by 30 size is returned when the created visual is not a FrameworkElement.
            Size size = (Size)new SizeD(30, 30);
            Visual visual = CreateVisual(context);
            if (visual is FrameworkElement element)
            {
                // Fixed sizes are cleared so that measuring with an infinite constraint returns
                // the content's natural size.
                element.Width = double.NaN;
                element.Height = double.NaN;
                // The default style is applied only when neither the element nor the node style
                // sets one, so an explicit style is never replaced.
                if (element.Style == null && Style.StyleResourceKey == null)
                {
                    element.Style = Style.Tgx5(context, element);
                }
                size = CanvasControl.WxUw(context, element, new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            if (visual != null)
            {
                // The visual exists only for measuring and is handed back to the context once the
                // size is taken.
                gxTG.JxTj(context, visual);
            }

            return (SizeD)size;
        }

        private sealed class InsetsProvider : P3Gr
        {
            private readonly NodeControlNodeStyleRenderer renderer;
            private readonly NodeControlNodeStyle style;

            public InsetsProvider(NodeControlNodeStyleRenderer renderer, NodeControlNodeStyle style)
            {
                this.renderer = renderer;
                this.style = style;
            }

            public InsetsD b0e4(INode node)
            {
                return this.renderer.GetInsets(this.style);
            }
        }
    }
}
