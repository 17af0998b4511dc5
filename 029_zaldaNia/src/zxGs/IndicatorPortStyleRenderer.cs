/*
 * Renders an IndicatorPortStyleDecorator by drawing an effective port style either on the real
 * port or on the private dummyPort, depending on the decorator's ZoomPolicy. Each Get... method
 * calls Configure, which stores the decorator and port in fields and copies labels, owner, style
 * and tag onto dummyPort, and then returns the renderer itself. Later CreateVisual, GetBounds,
 * IsHit and similar calls use that stored state, so with the shared Instance each query must
 * follow its own Configure. In world coordinates every call goes straight to the effective style
 * for the real port. Otherwise dummyPort is moved through UpdateDummyLocation, the incoming
 * rectangles and points are mapped through C3Cv, and the effective style runs on dummyPort.
 */
using System;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;

namespace zxGs
{
    /// <summary>
    /// Renderer for <see cref="T:zaldaNia.Graph.Styles.IndicatorPortStyleDecorator" /> that draws the effective style
    /// on a stand-in port whose location follows the decorator's zoom policy.
    /// </summary>
    internal class IndicatorPortStyleRenderer : hxhd, mx2Q, Lx1I, v3CP, ix1k, ixDF, VxaX
    {
        /// <summary>
        /// Shared instance returned by the decorator's Renderer property; calls for different ports
        /// must not interleave between Configure and use.
        /// </summary>
        public static readonly IndicatorPortStyleRenderer Instance = new IndicatorPortStyleRenderer();

        private IndicatorPortStyleDecorator decorator;

        private YxZ2 port;

        private readonly p3BL dummyPort;

        private readonly F3Cd dummyLocation = new F3Cd();

        public IndicatorPortStyleRenderer()
        {
            // dummyPort holds a reference to dummyLocation, so UpdateDummyLocation moves the port
            // by changing that object; the S3Co owner passed here is replaced by the real owner in
            // Configure.
            this.dummyPort = new p3BL(new S3Co(), this.dummyLocation);
        }

        private void Configure(YxZ2 port, uxZs style)
        {
            this.decorator = (style as IndicatorPortStyleDecorator);
            this.port = port;
            // With no port, only the fields are updated and dummyPort keeps data from an earlier
            // Configure.
            if (this.port == null)
            {
                return;
            }
            this.dummyPort.Labels = this.port.Labels;
            this.dummyPort.Owner = this.port.Owner;
            this.dummyPort.Style = this.port.Style;
            this.dummyPort.Tag = this.port.Tag;
        }

        private void UpdateDummyLocation(rxOl context)
        {
            // The port's point from Xx6i.yxvw is passed through C3Cv.S3C2 and stored in
            // dummyLocation. The caller chooses when this runs, since only the non-world paths
            // call it.
            this.dummyLocation.N3CL(C3Cv.S3C2(context, Xx6i.yxvw(this.port)));
        }

        private BxAn GetRenderContext(BxAn context)
        {
            if (this.UsesWorldCoordinates(context))
            {
                return context;
            }
            return new P35r(context);
        }

        private bool UsesWorldCoordinates([Fxfb] rxOl context)
        {
            // WorldCoordinates always yields true. NoDownscaling and Mixed yield true only when
            // B0Zl is above 1. Any other policy yields false. For example, NoDownscaling with B0Zl
            // 3 draws the real port directly, and with B0Zl 1 it uses dummyPort.
            StyleDecorationZoomPolicy zoomPolicy = this.decorator.ZoomPolicy;
            if (zoomPolicy == StyleDecorationZoomPolicy.WorldCoordinates)
            {
                return true;
            }
            if (zoomPolicy == StyleDecorationZoomPolicy.NoDownscaling)
            {
                return context.B0Zl > 1d;
            }
            if (zoomPolicy != StyleDecorationZoomPolicy.Mixed)
            {
                return false;
            }
            if (!(context.B0Zl > 1d))
            {
                return false;
            }
            return true;
        }

        private uxZs EffectiveStyle
        {
            get
            {
                if (this.decorator.Wrapped != null)
                {
                    return this.decorator.Wrapped;
                }
                // If the port's own style is this decorator, delegating to it would re-enter this
                // renderer, so DefaultStyle is used instead.
                if (this.port.Style == this.decorator)
                {
                    return IndicatorPortStyleRenderer.DefaultStyle;
                }
                return this.port.Style;
            }
        }

        private void UpdateTransform([Fxfb] BxAn context, [Fxfb] lxAF group)
        {
            // Unlike the node renderer there is no identity branch, because this is reached only
            // on the non-world paths.
            Transform viewTransform = context.p05I;
            if (group.Transform != viewTransform)
            {
                group.Transform = viewTransform;
            }
        }

        public mx2Q GetVisualCreator(YxZ2 port, uxZs style)
        {
            this.Configure(port, style);
            return this;
        }

        public Visual CreateVisual(BxAn context)
        {
            if (this.UsesWorldCoordinates(context))
            {
                // In world coordinates the real port is drawn as is, with no wrapping R3qN group.
                return this.EffectiveStyle.Renderer.GetVisualCreator(this.port, this.EffectiveStyle).CreateVisual(context);
            }
            R3qN group = new R3qN();
            this.UpdateDummyLocation(context);
            this.UpdateTransform(context, group);
            mx2Q visualCreator = this.EffectiveStyle.Renderer.GetVisualCreator(this.dummyPort, this.EffectiveStyle);
            BxAn renderContext = this.GetRenderContext(context);
            Visual visual = visualCreator.CreateVisual(renderContext);
            if (visual == null)
            {
                return group;
            }
            group.pxT3.Add(visual);
            return group;
        }

        public Visual UpdateVisual(BxAn context, Visual oldVisual)
        {
            R3qN group = oldVisual as R3qN;
            if (this.UsesWorldCoordinates(context))
            {
                // The visual type tells which path built oldVisual. A non-group can be updated
                // directly by the effective style, while a leftover R3qN from the non-world path
                // is discarded and rebuilt.
                if (group == null)
                {
                    return this.EffectiveStyle.Renderer.GetVisualCreator(this.port, this.EffectiveStyle).UpdateVisual(context, oldVisual);
                }
                return this.CreateVisual(context);
            }
            if (group == null)
            {
                return this.CreateVisual(context);
            }
            // Reuse requires exactly one non-null child, the shape CreateVisual builds on this
            // path.
            if (group.pxT3.Count != 1)
            {
                return this.CreateVisual(context);
            }
            Visual visual = group.pxT3[0];
            if (visual == null)
            {
                return this.CreateVisual(context);
            }
            this.UpdateDummyLocation(context);
            this.UpdateTransform(context, group);
            mx2Q visualCreator = this.EffectiveStyle.Renderer.GetVisualCreator(this.dummyPort, this.EffectiveStyle);
            BxAn renderContext = this.GetRenderContext(context);
            Visual visual2 = visualCreator.UpdateVisual(renderContext, visual);
            // A null result from the delegated update is passed on as null.
            if (visual2 == null)
            {
                return null;
            }
            // A replaced child is swapped in, so the group keeps exactly one child.
            if (visual2 != visual)
            {
                group.Remove(visual);
                group.Add(visual2);
            }
            return group;
        }

        public Lx1I GetBoundsProvider(YxZ2 port, uxZs style)
        {
            this.Configure(port, style);
            return this;
        }

        public RectD GetBounds(rxOl context)
        {
            if (this.UsesWorldCoordinates(context))
            {
                return this.EffectiveStyle.Renderer.GetBoundsProvider(this.port, this.EffectiveStyle).GetBounds(context);
            }
            this.UpdateDummyLocation(context);
            // Bounds are measured on dummyPort and then passed through C3Cv.D3CJ before being
            // returned.
            RectD bounds = this.EffectiveStyle.Renderer.GetBoundsProvider(this.dummyPort, this.EffectiveStyle).GetBounds(context);
            return C3Cv.D3CJ(context, bounds);
        }

        public v3CP GetVisibilityTestable(YxZ2 port, uxZs style)
        {
            this.Configure(port, style);
            return this;
        }

        public bool IsVisible(rxOl context, RectD rectangle)
        {
            if (this.UsesWorldCoordinates(context))
            {
                return this.EffectiveStyle.Renderer.GetVisibilityTestable(this.port, this.EffectiveStyle).IsVisible(context, rectangle);
            }
            this.UpdateDummyLocation(context);
            // The query rectangle goes through C3Cv.v3CH, the same mapping used for other
            // rectangles here, before dummyPort is tested against it.
            RectD rectD = C3Cv.v3CH(context, (GxoV)rectangle);
            return this.EffectiveStyle.Renderer.GetVisibilityTestable(this.dummyPort, this.EffectiveStyle).IsVisible(context, rectD);
        }

        public ix1k GetHitTestable(YxZ2 port, uxZs style)
        {
            this.Configure(port, style);
            return this;
        }

        public bool IsHit(ex9E context, PointD location)
        {
            if (this.UsesWorldCoordinates(context))
            {
                return this.EffectiveStyle.Renderer.GetHitTestable(this.port, this.EffectiveStyle).IsHit(context, location);
            }
            this.UpdateDummyLocation(context);
            // The location goes through C3Cv.S3C2, as the port's own point does in
            // UpdateDummyLocation, and is then converted by cxou.Ux5E for the hit test.
            return this.EffectiveStyle.Renderer.GetHitTestable(this.dummyPort, this.EffectiveStyle).IsHit(context, cxou.Ux5E((jxy3)C3Cv.S3C2(context, location)));
        }

        public ixDF GetMarqueeTestable(YxZ2 port, uxZs style)
        {
            this.Configure(port, style);
            return this;
        }

        public bool IsInBox(ex9E context, RectD box)
        {
            if (this.UsesWorldCoordinates(context))
            {
                return this.EffectiveStyle.Renderer.GetMarqueeTestable(this.port, this.EffectiveStyle).IsInBox(context, box);
            }
            this.UpdateDummyLocation(context);
            // The marquee box is mapped with C3Cv.v3CH before being tested against dummyPort.
            RectD rectD = C3Cv.v3CH(context, (GxoV)box);
            return this.EffectiveStyle.Renderer.GetMarqueeTestable(this.dummyPort, this.EffectiveStyle).IsInBox(context, rectD);
        }

        public VxaX GetContext(YxZ2 port, uxZs style)
        {
            this.Configure(port, style);
            return this;
        }

        public object Lookup(Type type)
        {
            // Anything this renderer does not implement is looked up on the effective style's
            // context for the real port.
            if (type.IsInstanceOfType(this))
            {
                return this;
            }
            return this.EffectiveStyle.Renderer.GetContext(this.port, this.EffectiveStyle).Lookup(type);
        }

        /// <summary>
        /// A NodeStylePortStyleAdapter built with its default constructor, which draws a black
        /// ellipse ShapeNodeStyle.
        /// </summary>
        private static readonly uxZs DefaultStyle = new NodeStylePortStyleAdapter();
    }
}
