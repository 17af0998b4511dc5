/*
 * Fits the path of a GeneralPathNodeStyle into a node's layout, keeping an aspect ratio, and
 * answers rendering, bounds, visibility, hit, marquee, lasso and shape geometry queries from that
 * fit. The Get methods and a04t bind the style and node into this one instance; all of them except
 * GetContext then call Initialize. Initialize recomputes hitBounds, which maps path coordinates to
 * world coordinates, and inverseTransform, which maps world coordinates back. Every later query
 * reads those two transforms, so a binding call must come first, and each new binding replaces the
 * node and style for every holder of this instance. Visuals carry a PathCache tag, so UpdateVisual
 * can reuse them while the path, size and aspect stay the same.
 */
using Node = zaldaNia.Graph.INode;
using Style = zxGs.Fxkm;
using Creator = zxGs.mx2Q;
using Bounds = zxGs.Lx1I;
using Hit = zxGs.ix1k;
using Marquee = zxGs.ixDF;
using Visibility = zxGs.v3CP;
using Context = zxGs.VxaX;
using Target = zxGs.MxnN;
using Renderer = zxGs.Nxna;
using Lasso = zxGs.DxDI;
using Layout = zxGs.GxoV;
using PathShape = zxGs.dxfu;
using AffineTransform = zxGs.HxlH;
using RenderContext = zxGs.BxAn;
using CanvasContext = zxGs.rxOl;
using InputContext = zxGs.ex9E;
using FillMode = zxGs.PV10;
using GeometryUtil = zxGs.mxor;
using RenderTags = zxGs.dxTS;
using VisualCreators = zxGs.fx2C;
using BoundsProviders = zxGs.kxT5;
using HitTestables = zxGs.Vxka;
using MarqueeTestables = zxGs.i37l;
using VisibilityTestables = zxGs.B375;
using Lookups = zxGs.hx8r;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;
using GeneralPathNodeStyle = zaldaNia.Graph.Styles.GeneralPathNodeStyle;

namespace zxGs
{
    public class GeneralPathNodeStyleAdapter
        : Renderer,
          Target,
          Bounds,
          Visibility,
          Marquee,
          Lasso,
          Hit,
          Context,
          Creator
    {
        GeneralPathNodeStyle style;
        Node node;
        PathShape path;

        /// <summary>
        /// Assigning through this property does not call Initialize, so the transforms keep
        /// describing the previous style until a binding call or Lookup runs.
        /// </summary>
        [Fxfb]
        protected GeneralPathNodeStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// Like Style, setting the node here leaves hitBounds and inverseTransform unchanged until
        /// Initialize runs again.
        /// </summary>
        [Fxfb]
        protected Node Node
        {
            get { return node; }
            set { node = value; }
        }

        #region Lookup Handling

        /// <summary>
        /// On a matching style, this rebinds the shared instance and recomputes the fit before
        /// returning it. Any other style gets the fallback creator instead.
        /// </summary>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual Creator GetVisualCreator(Node node, Style style)
        {
            var st = style as GeneralPathNodeStyle;
            if (st != null)
            {
                this.style = st;
                this.node = node;
                Initialize();
                return this;
            }

            return VisualCreators.Ex2q;
        }

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual Bounds GetBoundsProvider(Node node, Style style)
        {
            var st = style as GeneralPathNodeStyle;
            if (st != null)
            {
                this.style = st;
                this.node = node;
                Initialize();
                return this;
            }

            return BoundsProviders.QxT9;
        }

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual Hit GetHitTestable(Node node, Style style)
        {
            var st = style as GeneralPathNodeStyle;
            if (st != null)
            {
                this.style = st;
                this.node = node;
                Initialize();
                return this;
            }
            return HitTestables.Yxkf;
        }

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual Marquee GetMarqueeTestable(Node node, Style style)
        {
            var st = style as GeneralPathNodeStyle;
            if (st != null)
            {
                this.style = st;
                this.node = node;
                Initialize();
                return this;
            }

            return MarqueeTestables.Q37o;
        }

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual Visibility GetVisibilityTestable(Node node, Style style)
        {
            var st = style as GeneralPathNodeStyle;
            if (st != null)
            {
                this.style = st;
                this.node = node;
                Initialize();
                return this;
            }
            return VisibilityTestables.p379;
        }

        /// <summary>
        /// Unlike the other binding methods, this one does not call Initialize, so the transforms
        /// still describe whatever was bound before.
        /// </summary>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual Context GetContext(Node node, Style style)
        {
            var st = style as GeneralPathNodeStyle;
            if (st != null)
            {
                this.style = st;
                this.node = node;
                return this;
            }
            return Lookups.ix82;
        }

        /// <summary>
        /// Recomputes the fit from the style and node that are currently bound, so a binding call
        /// must precede it. Types this instance does not implement yield null.
        /// </summary>
        public virtual object Lookup(Type type)
        {
            if (type.IsInstanceOfType(this))
            {
                Initialize();
                return this;
            }
            return null;
        }

        #endregion Lookup Handling

        #region IVisibilityTestable Member

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool IsVisible(CanvasContext context, RectD rectangle)
        {
            // Tests the fitted box held in hitBounds, not the full layout, so the visibility check
            // follows the result of the last Initialize.
            AffineTransform box = hitBounds;
            double width = box.UxlF();
            double height = box.kxrW();
            double x = box.NxrE();
            double y = box.Hxrw();
            return GeometryUtil.Kxom(x, y, width, height,
                                   rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        #endregion
        #region Shape Geometry

        public virtual Target a04t(Node node, Style c)
        {
            var st = c as GeneralPathNodeStyle;
            if (st != null)
            {
                this.style = st;
                this.node = node;
                Initialize();
                return this;
            }
            return VoidShapeGeometry.Instance;
        }

        /// <summary>
        /// Read live from the node on every access, whereas hitBounds is only refreshed in
        /// Initialize. A layout change between binding and use therefore leaves the transforms
        /// stale.
        /// </summary>
        [Fxfb]
        public Layout Layout => node.Layout;

        #endregion Shape Geometry
        #region Visual Creation

        protected virtual void Initialize()
        {
            path = style.Path;
            var newLayout = Layout;
            var w = newLayout.Width;
            var h = newLayout.Height;
            // Example: X=10, Y=20, w=200, h=100 and an aspect of 1. Here 2 > 1, so newWidth=100
            // and the path box is offset by (200-100)*0.5=50, which puts it at x=60. hitBounds
            // then scales by (100,100) and shifts by (60,20), and inverseTransform scales by
            // (0.01,0.01) and shifts by (-0.6,-0.2).
            if (w > 0 && h > 0)
            {
                double aspect = w / h;
                // When the style gives no valid ratio, this returns w/h itself, so aspect equals
                // calculatedAspect and the else branch fills the whole layout with newHeight=h.
                calculatedAspect = Aspect();
                if (aspect > calculatedAspect)
                {
                    var newWidth = calculatedAspect * h;
                    hitBounds.Set(newWidth, 0, 0, h, newLayout.X + (w - newWidth) * 0.5, newLayout.Y);
                    inverseTransform.Set(1/newWidth, 0, 0, 1/h, -(newLayout.X + (w - newWidth)*0.5)/newWidth, -newLayout.Y/h);
                }
                else
                {
                    var newHeight = w / calculatedAspect;
                    hitBounds.Set(w, 0, 0, newHeight, newLayout.X, newLayout.Y + (h - newHeight)*0.5);
                    inverseTransform.Set(1/w, 0, 0, 1/newHeight, -newLayout.X/w, -(newLayout.Y + (h - newHeight)*0.5)/newHeight);
                }
            }
            else
            {
                hitBounds.Set(w, 0, 0, h, newLayout.X, newLayout.Y);
                inverseTransform.Set(1, 0, 0, 1, -newLayout.X, -newLayout.Y);
            }
        }

        /// <summary>
        /// The ratio is chosen in order: the style's AspectRatio if it is finite and positive,
        /// otherwise the layout's width/height, otherwise 1.
        /// </summary>
        protected virtual double Aspect()
        {
            var aspect = style.AspectRatio;
            if (Aspect(aspect)) return aspect;
            var node = Layout;
            var width = node.Width;
            var height = node.Height;
            if (width > 0 && height > 0) return width / height;
            return 1;
        }

        internal static bool Aspect(double aspectRatio)
        {
            return !double.IsNaN(aspectRatio) && !double.IsInfinity(aspectRatio) && aspectRatio > 0;
        }

        public virtual Visual CreateVisual(RenderContext context)
        {
            var newLayout = Layout;
            var w = newLayout.Width;
            var h = newLayout.Height;
            // A visual is built only when there is a path, at least one of pen or brush, and a
            // positive size; every other case returns null.
            if (path != null && (style.Pen != null || style.Brush != null) && w > 0 && h > 0)
            {
                var bounds = hitBounds;
                var width = bounds.UxlF();
                var height = bounds.kxrW();
                var x = bounds.NxrE();
                var y = bounds.Hxrw();
                // The path is drawn scaled to the fitted box at the origin, and the box offset is
                // applied separately as a TranslateTransform. This lets UpdateVisual move the
                // visual by changing only that translation.
                var newPath = path.vxdE(style.Brush, style.Pen,
                                                new AffineTransform(width, 0, 0, height, 0, 0), FillMode.FillClosedFigures);
                newPath.AllowDrop = true;
                newPath.ClipToBounds = false;
                newPath.RenderTransform = new TranslateTransform(x, y);
                // The tag records the path clone together with the layout size and aspect that
                // UpdateVisual compares against.
                RenderTags.axTM<PathCache>(newPath, new PathCache((PathShape) path.Clone(), w, h, calculatedAspect));
                return newPath;
            }

            return null;
        }

        public virtual Visual UpdateVisual(RenderContext context, Visual oldRenderer)
        {
            var oldVisual = oldRenderer as Path;
            var newLayout = Layout;
            var w = newLayout.Width;
            var h = newLayout.Height;
            if (oldVisual != null && path != null && w > 0 && h > 0)
            {
                var pathCache = RenderTags.RxTB<PathCache>(oldVisual);
                // Any difference in path, width, height or aspect fails this test and falls
                // through to building a fresh visual.
                if (pathCache != null && pathCache.Equals(path, w, h, calculatedAspect))
                {
                    RenderTags.sxT0(oldVisual, style.Pen);
                    var p = style.Brush;
                    // The fill is reassigned only when the brush reference differs.
                    if (p != oldVisual.Fill) oldVisual.Fill = p;
                    var bounds = hitBounds;
                    var tt = (TranslateTransform) oldVisual.RenderTransform;
                    tt.X = bounds.NxrE();
                    tt.Y = bounds.Hxrw();
                    return oldVisual;
                }
            }
            return CreateVisual(context);
        }

        #endregion Visual Creation
        #region IHitTestable Member

        public virtual bool IsHit(InputContext context, PointD p)
        {
            var newLayout = Layout;
            var w = newLayout.Width;
            var h = newLayout.Height;
            if (path != null && w > 0 && h > 0)
            {
                p = inverseTransform.Transform(p);
                // The input tolerance is in world units and is divided by the larger layout side
                // to express it in path coordinates. For example, 3 over max(200,100) gives 0.015.
                var epsilon = context.R0Zr/Math.Max(w, h);
                // The point counts as a hit if either of the two path tests succeeds.
                return path.Nxds(p, epsilon) || path.nxLV(p, epsilon);
            }
            return false;
        }

        public virtual bool IsInBox(InputContext context, RectD rect)
        {
            var newLayout = Layout;
            var w = newLayout.Width;
            var h = newLayout.Height;
            if (w > 0 && h > 0)
            {
                if (path == null)
                {
                    return false;
                }
                // Only the two corners are mapped. This is exact because both transforms have zero
                // off-diagonal entries, so a rectangle maps to a rectangle.
                PointD tl = rect.TopLeft;
                tl = inverseTransform.Transform(tl);
                PointD br = rect.BottomRight;
                br = inverseTransform.Transform(br);
                var x1 = tl.X;
                var y1 = tl.Y;
                var x2 = br.X;
                var y2 = br.Y;
                var epsilon = context.R0Zr/Math.Max(w, h);
                return path.QxLK(new RectD(x1, y1, x2 - x1, y2 - y1), epsilon);
            }
            // When exactly one dimension is positive, the layout is treated as a segment between
            // two points derived from it; when both are zero, it is treated as a point with the
            // input tolerance.
            if (w > 0 || h > 0)
            {
                return rect.ixrJ(GeometryUtil.Rxoi(newLayout), GeometryUtil.bxoA(newLayout));
            }
            return rect.ExrU(GeometryUtil.Rxoi(newLayout), context.R0Zr);
        }

        public virtual bool IsInPath(InputContext context, PathShape path)
        {
            if (this.path == null)
            {
                return false;
            }
            // Unlike IsHit, this test maps the path into world coordinates and uses the unscaled
            // tolerance.
            var shape = this.path.FxLa(hitBounds);
            return path.vxdF(shape, context.R0Zr);
        }

        #endregion
        #region IBoundsProvider Member

        public virtual RectD GetBounds(CanvasContext context)
        {
            // Without a path the node layout is the bounds.
            if (path == null)
            {
                var layout = Layout;
                return new RectD(layout.X, layout.Y, layout.Width, layout.Height);
            }
            // The path's own rectangle is mapped corner by corner through hitBounds, which works
            // because that transform only scales and translates.
            var rect = path.gxdp();
            var p0 = rect.TopLeft;
            p0 = hitBounds.Transform(p0);
            var p1 = rect.BottomRight;
            p1 = hitBounds.Transform(p1);
            var minX = p0.X;
            var minY = p0.Y;
            var maxX = p1.X;
            var maxY = p1.Y;
            return new RectD(minX, minY, maxX - minX, maxY - minY);
        }
        #endregion

        #region Shape Geometry Member

        /// <summary>
        /// Finds where the segment from p0 to p1 meets the path, working in path coordinates. The
        /// returned factor t interpolates between the two mapped points; for example, t=0.5 gives
        /// their midpoint, which hitBounds maps back to world coordinates. Infinity means there is
        /// no intersection and yields null.
        /// </summary>
        public virtual PointD? v09M(PointD p0, PointD p1)
        {
            p0 = inverseTransform.Transform(p0);
            p1 = inverseTransform.Transform(p1);
            var newLayout = Layout;
            // This tolerance is one world unit divided by the larger side, not the input context
            // tolerance used in IsHit.
            var epsilon = 1 / Math.Max(newLayout.Width, newLayout.Height);
            var nIntersection = path.mxdg(p0, p1, epsilon);
            if (nIntersection < double.PositiveInfinity)
            {
                PointD p = p0 + (p1 - p0)*nIntersection;
                return hitBounds.Transform(p);
            }
            return null;
        }

        public virtual bool V09B(PointD p)
        {
            p = inverseTransform.Transform(p);
            var newLayout = Layout;
            var epsilon = 1 / Math.Max(newLayout.Width, newLayout.Height);
            return path.Nxds(p, epsilon);
        }

        /// <summary>
        /// Returns the path transformed into the world coordinates of the fitted box.
        /// </summary>
        public virtual PathShape D09b()
        {
            return path.FxLa(hitBounds);
        }

        #endregion
        /// <summary>
        /// Both transforms are readonly objects that Initialize mutates in place with Set, so they
        /// always hold the result of the latest Initialize call.
        /// </summary>
        readonly AffineTransform hitBounds = new AffineTransform();
        readonly AffineTransform inverseTransform = new AffineTransform();
        double calculatedAspect;

        /// <summary>
        /// This is the tag stored on each created visual, holding the state the visual was built
        /// from.
        /// </summary>
        private sealed class PathCache
        {
            internal readonly PathShape path;
            internal readonly double width;
            internal readonly double height;
            internal readonly double aspect;

            public PathCache(PathShape path, double width, double height, double aspect)
            {
                this.path = path;
                this.width = width;
                this.height = height;
                this.aspect = aspect;
            }

            internal bool Equals(PathShape otherPath, double otherWidth, double otherHeight, double otherAspect)
            {
                // Sizes and aspect are compared with exact double equality, so any resize, however
                // small, causes a rebuild.
                return width == otherWidth && height == otherHeight && aspect == otherAspect && path.Axfz(otherPath);
            }
        }
    }
}
