/*
 * Draws a node as a filled rounded rectangle with a glossy diagonal highlight. When the style is
 * filled, it also adds shadow images below it. Brush, pen, radius and fill state come from an
 * IRoundRectNodeStyle. Hit tests, intersections and the outline all use GeometricUtils'
 * rounded-rectangle routines with the style's radius. A BevelVisual is reused across updates: an
 * unchanged look and size only moves its children, while any change rebuilds them. The outline is
 * cached until Configure runs, and shadow images come from a cache shared by all instances and
 * keyed by radius.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;
using zaldaNia.Canvas;
using zaldaNia.jalsaTro.UI;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using Color=System.Windows.Media.Color;
using Rectangle=zaldaNia.Canvas.Geometry.Rectangle;

namespace zaldaNia.jalsaTro.UI.Drawing
{
    public class BevelNodeStyleRenderer2 : AbstractNodeStyleRenderer<IRoundRectNodeStyle>
    {
        /// <summary>
        /// Shared by every instance, so image sets built for a radius are reused across nodes.
        /// </summary>
        static BevelNodeStyleRenderer.BevelImageCache imageCache = new BevelNodeStyleRenderer.BevelImageCache();

        private GeometryPath outline;

        internal static BitmapSource CropBitmap(BitmapSource source, int x, int y, int width, int height)
        {
            // A requested size larger than the source returns the source unchanged. Otherwise the
            // crop is frozen, which makes it immutable in WPF and cheaper to render.
            if (width > source.PixelWidth || height > source.PixelHeight)
            { return source; }
            CroppedBitmap cropped = new CroppedBitmap(source, new Int32Rect(x, y, width, height));
            cropped.Freeze();
            return cropped;
        }

        public override Visual CreateVisual(IPaintContext ctx)
        {
            // Shadows are enabled exactly when the style is filled, through IsShadowEnabled.
            return new BevelVisual().Update(Brush, Pen, Layout, Radius, IsShadowEnabled(), ctx);
        }

        public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
        {
            // The old visual is reused only if it is a BevelVisual. Anything else is replaced by a
            // new one.
            BevelVisual visual = oldVisual as BevelVisual;
            if (visual != null)
            {
                return visual.Update(Brush, Pen, Layout, Radius, IsShadowEnabled(), ctx);
            }
            return CreateVisual(ctx);
        }

        public override PointD? GetIntersection(PointD inner, PointD outer)
        {
            return GeometricUtils.GetRoundRectIntersection(inner, outer, Layout, Radius);
        }

        public override bool IsInside(PointD point)
        {
            return GeometricUtils.IsPointInRoundRect(point, Layout, Radius);
        }

        public override bool IsHit(PointD p, ICanvasContext ctx)
        {
            return GeometricUtils.IsPointInRoundRect(p, Layout, Radius, ctx.HitTestRadius);
        }

        public override GeometryPath GetOutline()
        {
            // Built once from the current layout. Configure clears it, so the next call rebuilds
            // it.
            if (outline != null)
            {
                return outline;
            }
            IRectangle layout = Layout;
            return outline = GeometricUtils.CreateRoundedRectPath(layout.X, layout.Y, layout.Width, layout.Height, Radius);
        }

        protected override void Configure()
        {
            base.Configure();
            outline = null;
        }

        protected virtual bool IsShadowEnabled()
        {
            return style.IsFilled;
        }

        protected virtual Brush Brush
        {
            get { return style.Brush; }
        }

        protected virtual Pen Pen
        {
            get { return style.Pen; }
        }

        protected virtual double Radius
        {
            get { return style.Radius; }
        }

        public override bool IsVisible(RectD clip, ICanvasContext ctx)
        {
            // The layout is enlarged by 5 to the right and bottom, so clips touching only that
            // margin still count the node as visible.
            return clip.Intersects(new RectD(Layout.X, Layout.Y, Layout.Width + 5.0, Layout.Height + 5.0));
        }

        public override object Lookup(Type type)
        {
            if (type == typeof(IInsetsProvider<INode>))
            {
                // A new provider per lookup, returning the style's Insets for any node passed in.
                return new InsetsProvider(style);
            }
            return base.Lookup(type);
        }

        public override RectD GetBounds(ICanvasContext ctx)
        {
            IRectangle layout = Layout;
            // A 0,0,100,50 layout gives bounds -1,-1,120,70, which reach 119 on the right and 69
            // at the bottom.
            return new RectD(layout.X - 1.0, layout.Y - 1.0, layout.Width + 20.0, layout.Height + 20.0);
        }

        public BevelNodeStyleRenderer2() { }

        private class InsetsProvider : IInsetsProvider<INode>
        {
            private readonly IRoundRectNodeStyle style;

            internal InsetsProvider(IRoundRectNodeStyle style) { this.style = style; }

            public InsetsD GetInsets(INode item)
            {
                return style.Insets;
            }
        }

        internal sealed class BevelVisual : CanvasLayer
        {
            Brush brush;
            Pen pen;
            double radius;
            bool shadowEnabled;
            BevelNodeStyleRenderer.BevelImageSet imageSet;
            /// <summary>
            /// Only the width and height recorded here are compared. Position changes alone take
            /// the fast path.
            /// </summary>
            readonly Rectangle lastLayout = new Rectangle();

            public BevelVisual()
            {
                FrameworkElement.SetFlowDirection(this, FlowDirection.LeftToRight);
            }

            internal BevelVisual Update(Brush brush, Pen pen, IRectangle layout,
                                        double radius, bool shadowEnabled,
                                        IPaintContext context)
            {
                Rect bounds = layout.ToRectD().ToWpfRect();
                // Brush and pen are compared with ==, and radius, shadow flag and size by value.
                // Children are the shadow layer, rectangle and highlight when shadows are on, and
                // just the rectangle and highlight otherwise. So the SetBounds calls reach every
                // child in both cases.
                if (brush == this.brush && pen == this.pen && radius == this.radius && shadowEnabled == this.shadowEnabled &&
                    layout.Width == this.lastLayout.Width && layout.Height == this.lastLayout.Height)
                {
                    ((UIElement) Children[0]).SetBounds(bounds);
                    ((UIElement) Children[1]).SetBounds(bounds);
                    if (shadowEnabled)
                    {
                        ((UIElement) Children[2]).SetBounds(bounds);
                    }
                    return this;
                }
                else
                {
                    // The new state is stored before the rebuild, so the next call with the same
                    // values takes the fast path.
                    this.pen = pen;
                    this.brush = brush;
                    this.radius = radius;
                    this.shadowEnabled = shadowEnabled;
                    lastLayout.Set(layout);
                    Children.Clear();
                    CreateChildren(layout, brush, pen, radius, shadowEnabled, context);
                    ((UIElement) Children[0]).SetBounds(bounds);
                    ((UIElement) Children[1]).SetBounds(bounds);
                    if (shadowEnabled)
                    {
                        ((UIElement) Children[2]).SetBounds(bounds);
                    }
                }
                // Reached only after a rebuild, because the fast path returns earlier.
                WindowsExtensions.SetPressAndHoldEnabled(this, false);
                return this;
            }

            private void CreateChildren(IRectangle layout, Brush brush, Pen pen, double radius, bool shadowEnabled, IPaintContext context)
            {
                // Children are built at origin 0,0 and are then placed by SetBounds in Update.
                double originX = 0;
                double originY = 0;

                double w = layout.Width;
                double h = layout.Height;

                CanvasLayer triangleContainer = null;
                // Added first, so the shadow images sit underneath the rectangle and the
                // highlight.
                if (shadowEnabled)
                {
                    triangleContainer = new CanvasLayer();
                    this.DrawBevel(triangleContainer, 0, 0, w, h, radius, context);
                    Add(triangleContainer);
                }

                var rect = new System.Windows.Shapes.Rectangle(){ AllowDrop = true };

                // make the shape match exactly the layout given.
                rect.Width = w;
                rect.Height = h;
                rect.RadiusX = rect.RadiusY = radius;

                rect.Fill = brush;
                rect.ApplyPen(pen);

                // The highlight uses a smaller box, at most the full size and at least twice the
                // radius. With w=100, h=50 and radius 10, w becomes 65, h becomes 40, radius stays
                // 10, and menisci becomes 7.5.
                w = Math.Min(w, Math.Max(0.65*w, radius*2.0));
                h = Math.Min(h, Math.Max(0.8*h, radius*2.0));
                radius = Math.Min(radius, Math.Min(w*0.5, h*0.5));

                // find out how thick the skirt is
                double menisci = Math.Min(radius*0.75, Math.Min(w*0.4, h*0.4));

                // create a path that marks the inner area of the skirt band
                var mapp = new GeometryPath();
                // The outline runs across the top, curves down the right side towards a point past
                // the center, and returns up the left. It is left open here and is filled through
                // CreatePath with ClosedFigureFillMode.Always.
                mapp.MoveTo(originX + radius - menisci, originY + radius);
                mapp.QuadTo(originX + radius - menisci, originY + radius - menisci, originX + radius, originY + radius - menisci);
                mapp.LineTo(originX + w - radius, originY + radius - menisci);
                mapp.QuadTo(originX + w - radius + menisci, originY + radius - menisci, originX + w - radius + menisci, originY + radius);
                mapp.QuadTo(originX + w - radius + menisci, originY + radius + menisci, originX + w*0.5 + menisci, originY + h*0.5 + menisci);
                mapp.QuadTo(originX + radius + menisci, originY + h - radius + menisci, originX + radius, originY + h - radius + menisci);
                mapp.QuadTo(originX + radius - menisci, originY + h - radius + menisci, originX + radius - menisci, originY + h - radius);

                // find out the angle of the diagonal on the rect made from the radius of the corner
                double x = w - menisci - menisci;
                double y = h - menisci - menisci;
                double radQ = x*x + y*y;
                // This equals atan(x²/y²) in degrees, and becomes the gradient angle. With x=50
                // and y=25 it is atan(4), about 76°.
                double diagonalAngle = Math.Atan(x*x/radQ/(y*y/radQ))*360.0/(2.0*Math.PI);

                var cs = new GradientStopCollection();
                // White fades from alpha 220 at the start to 20 at 0.8. Pad keeps the last color
                // beyond that point.
                cs.Add(new GradientStop() { Color = Color.FromArgb(220, 255, 255, 255), Offset = 0 });
                cs.Add(new GradientStop() { Color = Color.FromArgb(20, 255, 255, 255), Offset = 0.8 });
                cs.Freeze();
                var bgBrush = new LinearGradientBrush(cs, diagonalAngle);
                bgBrush.SpreadMethod = GradientSpreadMethod.Pad;
                // now convert the path to an actual WPF visual element. so obj can be inserted
                // into the visual tree
                Path bg = mapp.CreatePath(bgBrush, null, null, ClosedFigureFillMode.Always);
                bg.AllowDrop = false;

                // The rectangle is added before the highlight, so the highlight draws on top.
                Add(rect);

                Add(bg);
            }

            internal void DrawBevel(CanvasLayer container, double x, double y, double width, double height, double radius, IPaintContext context)
            {
                // The image set is fetched again only when none is held or the radius has changed.
                if (imageSet == null || !imageSet.MatchesRadius(radius))
                {
                    imageSet = imageCache.GetImageSet(radius);
                }
                imageSet.AddShadowImages(container, x, y, width, height, radius);
            }
        }
    }
}
