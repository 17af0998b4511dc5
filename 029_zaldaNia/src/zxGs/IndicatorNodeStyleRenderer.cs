/*
 * Renders an IndicatorNodeStyleDecorator by drawing an effective node style on the private
 * dummyNode, whose layout is computed from the real node's layout, the decorator's ZoomPolicy and
 * its Padding. Every Get... method first calls Configure, which stores the decorator and node in
 * instance fields and copies labels, ports, style and tag onto dummyNode, and then returns the
 * renderer itself. Its CreateVisual, GetBounds, IsHit and similar methods therefore act on
 * whatever the last Configure stored. Because Instance is a single shared object, each query has
 * to follow its own Configure call before another node is configured. All drawing and testing is
 * handed to the effective style's renderer, applied to dummyNode.
 */
using System;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;

namespace zxGs
{
    /// <summary>
    /// Renderer for <see cref="T:zaldaNia.Graph.Styles.IndicatorNodeStyleDecorator" /> that draws the effective style
    /// on a stand-in node whose layout follows the decorator's zoom policy and padding.
    /// </summary>
    internal class IndicatorNodeStyleRenderer : Nxna, mx2Q, Lx1I, v3CP, ix1k, ixDF, VxaX
    {
        /// <summary>
        /// Shared instance returned by the decorator's Renderer property; all per-call state lives
        /// in the fields below, so calls for different nodes must not interleave between Configure
        /// and use.
        /// </summary>
        public static readonly IndicatorNodeStyleRenderer Instance = new IndicatorNodeStyleRenderer();

        /// <summary>
        /// The effective style runs against this node instead of the real one, so the real node's
        /// layout is never changed by the zoom and padding adjustments.
        /// </summary>
        private readonly S3Co dummyNode = new S3Co();

        private IndicatorNodeStyleDecorator decorator;

        private zaldaNia.Graph.INode node;

        private void Configure(zaldaNia.Graph.INode node, Fxkm style)
        {
            // The as-cast yields null for any style that is not an IndicatorNodeStyleDecorator.
            this.decorator = (style as IndicatorNodeStyleDecorator);
            this.node = node;
            // With no node, only the fields are updated and dummyNode keeps whatever an earlier
            // Configure copied onto it.
            if (this.node == null)
            {
                return;
            }
            INode inode = this.node;
            // Layout is not copied here; UpdateDummyLayout or UpdateDummyLayoutInWorldCoordinates
            // sets it before each draw or test.
            this.dummyNode.Labels = inode.Labels;
            this.dummyNode.A3C9(inode.S0yk);
            this.dummyNode.Style = inode.Style;
            this.dummyNode.Tag = inode.Tag;
        }

        private void UpdateDummyLayout(rxOl context)
        {
            // Used by CreateVisual and UpdateVisual, which pair this rectangle with the group
            // transform chosen by UpdateTransform.
            this.dummyNode.Layout = (GxoV)this.GetIndicatorLayout(context);
        }

        /// <summary>
        /// Picks one of three ways to derive the indicator rectangle from the node layout,
        /// depending on UsesWorldCoordinates and the zoom policy, and then adds Padding.
        /// </summary>
        private RectD GetIndicatorLayout(rxOl context)
        {
            GxoV layout = this.node.Layout;
            RectD rectD;
            if (this.UsesWorldCoordinates(context))
            {
                // World coordinates: the layout rectangle is taken as it is.
                rectD = mxor.cxoI(layout);
            }
            else if (this.decorator.ZoomPolicy == StyleDecorationZoomPolicy.NoDownscaling)
            {
                // Reached only when B0Zl is at most 1, because NoDownscaling above 1 counts as
                // world coordinates; the point goes through C3Cv.S3C2 while the size from
                // mxor.Fxoq is kept unchanged.
                rectD = RectD.Kxrp(C3Cv.S3C2(context, mxor.qxov(layout)), mxor.Fxoq(layout));
            }
            else
            {
                // ViewCoordinates, and Mixed at a B0Zl of 1 or less, map the whole layout through
                // C3Cv.v3CH.
                rectD = C3Cv.v3CH(context, layout);
            }
            // Padding is applied last, in whichever space the chosen branch produced.
            return rectD.HxrN(this.decorator.Padding);
        }

        private void UpdateDummyLayoutInWorldCoordinates(rxOl context)
        {
            // The bounds, visibility, hit and marquee tests use this variant. It computes the same
            // rectangle as the visual path, but passes it through C3Cv.D3CJ unless world
            // coordinates apply.
            RectD bounds = this.GetIndicatorLayout(context);
            RectD rectD;
            if (!this.UsesWorldCoordinates(context))
            {
                rectD = C3Cv.D3CJ(context, bounds);
            }
            else
            {
                rectD = bounds;
            }
            RectD layout = rectD;
            this.dummyNode.Layout = (GxoV)layout;
        }

        private BxAn GetRenderContext(BxAn context)
        {
            // In world coordinates the caller's context is passed on unchanged; otherwise the
            // delegated style receives it wrapped in a P35r.
            if (this.UsesWorldCoordinates(context))
            {
                return context;
            }
            return new P35r(context);
        }

        private bool UsesWorldCoordinates([Fxfb] rxOl context)
        {
            // WorldCoordinates always yields true. NoDownscaling and Mixed yield true only when
            // B0Zl is above 1. Any other policy, including the default ViewCoordinates, yields
            // false. For example, Mixed with B0Zl 2 gives true, and with B0Zl 0.5 gives false.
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

        private Fxkm EffectiveStyle
        {
            get
            {
                // Resolution order: the decorator's Wrapped style, then the node's own style, then
                // DefaultStyle.
                if (this.decorator.Wrapped != null)
                {
                    return this.decorator.Wrapped;
                }
                // If the node's own style is this decorator, delegating to it would call back into
                // this renderer without end, so a plain ShapeNodeStyle is used instead.
                if (this.node.Style == this.decorator)
                {
                    return IndicatorNodeStyleRenderer.DefaultStyle;
                }
                return this.node.Style;
            }
        }

        private void UpdateTransform([Fxfb] BxAn context, [Fxfb] lxAF group)
        {
            Transform transform;
            // Identity in world coordinates, otherwise context.p05I; the group's Transform is
            // written only when it differs from the current one.
            if (this.UsesWorldCoordinates(context))
            {
                transform = Transform.Identity;
            }
            else
            {
                transform = context.p05I;
            }
            Transform viewTransform = transform;
            if (group.Transform != viewTransform)
            {
                group.Transform = viewTransform;
            }
        }

        public MxnN a04t(zaldaNia.Graph.INode node, Fxkm style)
        {
            this.Configure(node, style);
            // Computed for the real node rather than dummyNode, so zoom policy and padding do not
            // affect this result.
            return this.EffectiveStyle.Renderer.a04t(node, this.EffectiveStyle);
        }

        public mx2Q GetVisualCreator(zaldaNia.Graph.INode node, Fxkm style)
        {
            this.Configure(node, style);
            return this;
        }

        public Visual CreateVisual(BxAn context)
        {
            // The order matters: dummyNode must get its layout before the effective style's visual
            // creator is asked for a visual.
            lxAF group = new lxAF();
            this.UpdateDummyLayout(context);
            this.UpdateTransform(context, group);
            mx2Q visualCreator = this.EffectiveStyle.Renderer.GetVisualCreator(this.dummyNode, this.EffectiveStyle);
            BxAn renderContext = this.GetRenderContext(context);
            Visual visual = visualCreator.CreateVisual(renderContext);
            // Even without a child visual, an empty group is returned so the caller still gets a
            // container.
            if (visual == null)
            {
                return group;
            }
            group.pxT3.Add(visual);
            return group;
        }

        public Visual UpdateVisual(BxAn context, Visual oldVisual)
        {
            // Reuse requires a group holding exactly one non-null child, which is the shape
            // CreateVisual builds; anything else is rebuilt from scratch.
            lxAF group = oldVisual as lxAF;
            if (group == null)
            {
                return this.CreateVisual(context);
            }
            if (group.pxT3.Count != 1)
            {
                return this.CreateVisual(context);
            }
            Visual item = group.pxT3[0];
            if (item == null)
            {
                return this.CreateVisual(context);
            }
            this.UpdateDummyLayout(context);
            this.UpdateTransform(context, group);
            mx2Q visualCreator = this.EffectiveStyle.Renderer.GetVisualCreator(this.dummyNode, this.EffectiveStyle);
            BxAn renderContext = this.GetRenderContext(context);
            Visual visual = visualCreator.UpdateVisual(renderContext, item);
            // A null result from the delegated update is passed on as null rather than leaving a
            // stale child in the group.
            if (visual == null)
            {
                return null;
            }
            // When the delegated style returns a different visual, it replaces the old child, so
            // the group keeps exactly one child.
            if (visual != item)
            {
                group.Remove(item);
                group.Add(visual);
            }
            return group;
        }

        public Lx1I GetBoundsProvider(zaldaNia.Graph.INode node, Fxkm style)
        {
            this.Configure(node, style);
            return this;
        }

        public RectD GetBounds(rxOl context)
        {
            // The effective style is tested on dummyNode with the adjusted layout, so hits and
            // bounds follow the padded indicator rather than the bare node.
            this.UpdateDummyLayoutInWorldCoordinates(context);
            return this.EffectiveStyle.Renderer.GetBoundsProvider(this.dummyNode, this.EffectiveStyle).GetBounds(context);
        }

        public v3CP GetVisibilityTestable(zaldaNia.Graph.INode node, Fxkm style)
        {
            this.Configure(node, style);
            return this;
        }

        public bool IsVisible(rxOl context, RectD rectangle)
        {
            this.UpdateDummyLayoutInWorldCoordinates(context);
            return this.EffectiveStyle.Renderer.GetVisibilityTestable(this.dummyNode, this.EffectiveStyle).IsVisible(context, rectangle);
        }

        public ix1k GetHitTestable(zaldaNia.Graph.INode node, Fxkm style)
        {
            this.Configure(node, style);
            return this;
        }

        public bool IsHit(ex9E context, PointD location)
        {
            this.UpdateDummyLayoutInWorldCoordinates(context);
            return this.EffectiveStyle.Renderer.GetHitTestable(this.dummyNode, this.EffectiveStyle).IsHit(context, location);
        }

        public ixDF GetMarqueeTestable(zaldaNia.Graph.INode node, Fxkm style)
        {
            this.Configure(node, style);
            return this;
        }

        public bool IsInBox(ex9E context, RectD box)
        {
            this.UpdateDummyLayoutInWorldCoordinates(context);
            return this.EffectiveStyle.Renderer.GetMarqueeTestable(this.dummyNode, this.EffectiveStyle).IsInBox(context, box);
        }

        public VxaX GetContext(zaldaNia.Graph.INode node, Fxkm style)
        {
            this.Configure(node, style);
            return this;
        }

        public object Lookup(Type type)
        {
            // Requests this renderer can answer itself are served here; everything else goes to
            // the effective style's context for the real node.
            if (type.IsInstanceOfType(this))
            {
                return this;
            }
            return this.EffectiveStyle.Renderer.GetContext(this.node, this.EffectiveStyle).Lookup(type);
        }

        /// <summary>
        /// Used only when the node's own style is the decorator and Wrapped is null.
        /// </summary>
        private static readonly Fxkm DefaultStyle = new ShapeNodeStyle();
    }
}
