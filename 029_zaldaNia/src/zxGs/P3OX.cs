/*
 * Draws an edge as a node style stretched along a straight bar. DummyEdge wraps the configured
 * edge without bends and with a plain polyline style. GetBarTransform takes the first two points
 * of that polyline's path and writes a bar rectangle into barLayout, then returns a matrix that
 * maps the bar's local axis onto the segment. barStyle is then rendered on dummyNode, whose layout
 * is barLayout. Configure must run first, because it binds dummyEdge to the edge and matches its
 * pen thickness. The path and marquee tests go to the polyline style, while Lookup hands out fixed
 * providers, including EmptyBendsProvider for bends.
 */
using System;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;
using zaldaNia.Utils;

namespace zxGs
{
    /// <summary>
    /// Edge renderer that draws a node style as a bar along the straight line between the edge's ends.
    /// </summary>
    internal class NodeStyleEdgeRenderer : cxDn, mx2Q, VxaX, ix1k, Lx1I, v3CP
    {
        [Fxfb]
        internal readonly Fxkm barStyle;

        internal double sourceGap;

        internal double targetGap;

        internal double minimumLength;

        /// <summary>
        /// The same object is assigned as dummyNode.Layout in the constructor, so every write in
        /// GetBarTransform also changes what barStyle sees on dummyNode.
        /// </summary>
        private readonly SxoS barLayout;

        /// <summary>
        /// Serves both as the pen thickness of the dummy polyline and as the bar height before any
        /// shortening; default 20.
        /// </summary>
        internal double thickness = 20d;

        private readonly NodeStyleEdgeRenderer.DummyEdge dummyEdge = new NodeStyleEdgeRenderer.DummyEdge();

        private readonly S3Co dummyNode = new S3Co();

        public NodeStyleEdgeRenderer([Fxfb] Fxkm barStyle)
        {
            this.barStyle = barStyle;
            this.dummyNode.Layout = this.barLayout = new SxoS();
        }

        protected virtual void Configure(txO9 edge, ExDs style)
        {
            this.dummyEdge.Edge = edge;
            // The pen is replaced only when its thickness differs, so repeated calls with an
            // unchanged thickness keep the existing pen. The style argument is not used.
            if (((PolylineEdgeStyle)this.dummyEdge.Style).Pen.Thickness != this.thickness)
            {
                ((PolylineEdgeStyle)this.dummyEdge.Style).Pen = new Pen(Brushes.Black, this.thickness);
            }
        }

        public Rxmh d040(txO9 edge, ExDs style)
        {
            this.Configure(edge, style);
            // Since DummyEdge has no bends, the path comes from the polyline style applied to the
            // edge without its bends.
            return this.dummyEdge.Style.Renderer.d040(this.dummyEdge, this.dummyEdge.Style);
        }

        public mx2Q GetVisualCreator(txO9 edge, ExDs style)
        {
            this.Configure(edge, style);
            return this;
        }

        public RectD GetBounds(rxOl context)
        {
            MatrixTransform transform = this.GetBarTransform();
            if (transform == null)
            {
                return RectD.Empty;
            }
            GxoV layout = this.dummyNode.Layout;
            // The four points taken from the bar layout are mapped through the bar transform and
            // added to RectD.Empty to build the bounds. GetBarTransform must be called first,
            // because it writes the layout read here.
            return RectD.Empty
                + (PointD)transform.Transform((Point)mxor.Rxoi(layout))
                + (PointD)transform.Transform((Point)mxor.Pxok(layout))
                + (PointD)transform.Transform((Point)mxor.Rxo6(layout))
                + (PointD)transform.Transform((Point)mxor.bxoA(layout));
        }

        public Lx1I GetBoundsProvider(txO9 edge, ExDs style)
        {
            this.Configure(edge, style);
            return this;
        }

        public virtual bool IsVisible(rxOl context, RectD rectangle)
        {
            // Visibility is decided by checking the computed bounds against the rectangle with
            // Pxrv.
            return this.GetBounds(context).Pxrv(rectangle);
        }

        public virtual v3CP GetVisibilityTestable(txO9 edge, ExDs style)
        {
            this.Configure(edge, style);
            return this;
        }

        public ix1k GetHitTestable(txO9 edge, ExDs style)
        {
            this.Configure(edge, style);
            return this;
        }

        public ixDF GetMarqueeTestable(txO9 edge, ExDs style)
        {
            this.Configure(edge, style);
            // Marquee selection uses the straight polyline of the dummy edge, not the bar's shape.
            return this.dummyEdge.Style.Renderer.GetMarqueeTestable(this.dummyEdge, this.dummyEdge.Style);
        }

        public VxaX GetContext(txO9 edge, ExDs style)
        {
            // Returns this renderer without calling Configure; Lookup does not depend on the
            // configured edge.
            return this;
        }

        public Visual CreateVisual(BxAn context)
        {
            MatrixTransform matrixTransform = this.GetBarTransform();
            if (matrixTransform != null)
            {
                // Only the first visual produced by barStyle is kept; the bar transform is set on
                // the wrapping lxAF group, not on the child.
                Visual visual = this.barStyle.Renderer.GetVisualCreator(this.dummyNode, this.barStyle).CreateVisual(context);
                if (visual != null)
                {
                    return new lxAF
                    {
                        Transform = matrixTransform,
                        pxT3 = { visual }
                    };
                }
            }

            return null;
        }

        [CanBeNull]
        private MatrixTransform GetBarTransform()
        {
            // Returns null when there is no path, no segments, or fewer than two points, and also
            // when the gaps leave no bar length. Every caller then treats the bar as absent.
            Rxmh path = this.dummyEdge.EdgeStyle.Renderer.d040(this.dummyEdge, this.dummyEdge.EdgeStyle);
            if (path == null)
            {
                return null;
            }
            dxfu segments = path.qSpo();
            if (segments == null || segments.rxLO())
            {
                return null;
            }
            dxfu.kx5y points = segments.wxdq();
            if (!points.Ox5l())
            {
                return null;
            }
            PointD start = points.Ox57();
            if (!points.Ox5l())
            {
                return null;
            }
            PointD next = points.Ox57();
            double startGap = this.sourceGap;
            double endGap = this.targetGap;
            double height = this.thickness;
            // Only the first two points are used, so the bar spans the first straight piece of the
            // path.
            PointD direction = start - next;
            double length = direction.VectorLength;
            double minLength = this.minimumLength;
            // Example with sourceGap 10, targetGap 10 and minimumLength 20. A length of 30 is
            // below 40 but at least 20, so scale = (30 - 20) / 20 = 0.5, both gaps become 5, and
            // the width is 20. A length of 10 is below 20, so both gaps drop to 0, the height
            // becomes 20 * 10 / 20 = 10, and the width is 10.
            if (length < startGap + endGap + minLength)
            {
                if (length < minLength)
                {
                    startGap = endGap = 0.0;
                    height *= length / minLength;
                }
                else
                {
                    // Division is safe: this branch needs length at least minLength but below gaps
                    // plus minLength, so the gap sum is positive.
                    double scale = (length - minLength) / (startGap + endGap);
                    startGap *= scale;
                    endGap *= scale;
                }
            }
            // A zero-length segment always ends here, because every branch above leaves the gap
            // sum no larger than zero length can exceed.
            if (!(length > startGap + endGap))
            {
                return null;
            }
            this.barLayout.X = startGap;
            this.barLayout.Height = height;
            this.barLayout.Width = length - startGap - endGap;
            // The bar runs along the local x axis from startGap to length minus endGap and is
            // centred on that axis.
            this.barLayout.Y = height * -0.5;
            double inverseLength = 1.0 / length;
            PointD normal = new PointD(-direction.Y * inverseLength, direction.X * inverseLength);
            // The local x axis maps to the unit vector from start toward next, and the origin maps
            // to start. For example, start (0,0) and next (100,0) give direction (-100,0), normal
            // (0,-1), and a matrix that only translates by start.
            return new MatrixTransform(-normal.Y, normal.X, -normal.X, -normal.Y, start.X, start.Y);
        }

        public Visual UpdateVisual(BxAn context, Visual oldVisual)
        {
            // Reuse is possible when the old visual is an lxAF and a bar transform exists. The
            // transform is reapplied and the first child is updated in place, while any other case
            // rebuilds through CreateVisual, which returns null when there is no bar.
            lxAF group = oldVisual as lxAF;
            if (group != null)
            {
                MatrixTransform matrixTransform = this.GetBarTransform();
                if (matrixTransform != null)
                {
                    group.Transform = matrixTransform;
                    Visual visual = group.pxT3[0];
                    Visual visual2 = this.barStyle.Renderer.GetVisualCreator(this.dummyNode, this.barStyle).UpdateVisual(context, visual);
                    if (visual2 == null)
                    {
                        return null;
                    }
                    if (visual2 != visual)
                    {
                        group.pxT3[0] = visual2;
                    }
                    return group;
                }
            }
            return this.CreateVisual(context);
        }

        public object Lookup(Type type)
        {
            // Three requested types get fixed providers; EmptyBendsProvider matches the bend-free
            // DummyEdge. Any other type returns null.
            if (type == typeof(PxmY))
            {
                return FxmR.jxmG;
            }
            if (type == typeof(TxDp))
            {
                return x37w.c37x;
            }
            if (type == typeof(fxDz))
            {
                return EmptyBendsProvider.Instance;
            }
            return null;
        }

        /// <summary>
        /// Returns whether the point hits the edge line and the bar drawn on it.
        /// </summary>
        public bool IsHit(ex9E context, PointD location)
        {
            // The thick polyline is tested first, as a coarse check before the bar test.
            if (this.dummyEdge.Style.Renderer.GetHitTestable(this.dummyEdge, this.dummyEdge.Style).IsHit(context, location))
            {
                MatrixTransform transform = this.GetBarTransform();
                if (transform != null)
                {
                    // The location is mapped through the inverse bar transform into the bar's
                    // local coordinates, where barStyle is tested against barLayout.
                    return this.barStyle.Renderer.GetHitTestable(this.dummyNode, this.barStyle).IsHit(context, (PointD)transform.Inverse.Transform(location.ToPoint()));
                }
            }
            return false;
        }

        /// <summary>
        /// Stand-in edge that mirrors the wrapped edge without bends and uses a plain polyline style.
        /// </summary>
        private sealed class DummyEdge : txO9, Lx9w, GxZi, VxaX, Mxyi, zxZu
        {
            /// <summary>
            /// Lookup, Tag, ports, labels and end ports forward to Edge, so Edge must be set by
            /// Configure before any of them is used.
            /// </summary>
            public object Lookup(Type type)
            {
                return this.Edge.Lookup(type);
            }

            public object Tag
            {
                get
                {
                    return this.Edge.Tag;
                }
                set
                {
                    this.Edge.Tag = value;
                }
            }

            public IListEnumerable<YxZ2> H0yA()
            {
                return this.Edge.S0yk;
            }

            public IListEnumerable<sxyv> Labels
            {
                get
                {
                    return this.Edge.Labels;
                }
            }

            public IListEnumerable<WxLX> Bends
            {
                get
                {
                    // Bends are always reported empty, so the polyline style draws only the direct
                    // connection between the ends.
                    return zxAp<WxLX>.OxAm;
                }
            }

            public YxZ2 SourcePort
            {
                get
                {
                    return this.Edge.SourcePort;
                }
            }

            public YxZ2 TargetPort
            {
                get
                {
                    return this.Edge.TargetPort;
                }
            }

            public ExDs Style
            {
                get
                {
                    // Always the one PolylineEdgeStyle created in the constructor; Configure
                    // relies on this when it casts Style.
                    return this.EdgeStyle;
                }
            }

            public DummyEdge()
            {
                // No arrows at either end.
                PolylineEdgeStyle polylineEdgeStyle = new PolylineEdgeStyle();
                polylineEdgeStyle.SourceArrow = Arrows.None;
                polylineEdgeStyle.TargetArrow = Arrows.None;
                this.EdgeStyle = polylineEdgeStyle;
            }

            /// <summary>
            /// Replaced on every Configure; it is null until the first call.
            /// </summary>
            public txO9 Edge;

            public readonly PolylineEdgeStyle EdgeStyle;
        }
    }

    /// <summary>
    /// Provides an empty bend list for an edge.
    /// </summary>
    internal sealed class EmptyBendsProvider : fxDz
    {
        public static readonly fxDz Instance = new EmptyBendsProvider();

        /// <summary>
        /// Ignores the edge and always returns zxAp&lt;WxLX&gt;.OxAm, the same empty list that
        /// DummyEdge.Bends returns.
        /// </summary>
        public IListEnumerable<WxLX> w04j(txO9 edge)
        {
            return zxAp<WxLX>.OxAm;
        }
    }
}
