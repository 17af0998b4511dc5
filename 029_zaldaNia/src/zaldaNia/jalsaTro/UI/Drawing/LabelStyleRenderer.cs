using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.Drawing;
using Transform=System.Windows.Media.Transform;

namespace zaldaNia.jalsaTro.UI.Drawing
{               
    /// <summary>
    /// Renders an <see cref="ILabel"/> as a <see cref="UIElement"/> that is placed and rotated
    /// according to the oriented layout of the label.
    /// </summary>
    /// <remarks>
    /// <para>
    /// It provides the necessary methods for visual creation, hit tests, 
    /// marquee selection tests and visibility tests. 
    /// Furthermore, a preferred size can be determined.
    /// </para>
    /// <para>
    /// If the style requests it, labels whose up vector points downwards are flipped so that 
    /// they remain readable.
    /// </para>
    /// </remarks>
    public class LabelStyleRenderer : AbstractStyleRenderer<ILabel, ILabelStyle, ILabelOutlineStyle>, ILabelStyleRenderer
    {
        /// <summary>
        /// The layout of the label that is rendered.
        /// This is set in the <see cref="Configure"/> method.
        /// </summary>
        protected IOrientedAnchor layout;

        /// <summary>
        /// Creates the visual for the current label.
        /// </summary>
        public override Visual CreateVisual(IPaintContext ctx)
        {
            // A negative width or height marks a layout that has not been sized yet, so no visual
            // is created and null is returned.
            if (layout.Width < 0 || layout.Height < 0)
            {
                return null;
            }
            UIElement element = UIElementStyle<ILabel>.CreateStyledPresenter(CreateRenderContext(ctx), (IUIElementStyle<ILabel>)style, new Rect(0, 0, layout.Width, layout.Height));
            ArrangeLabelVisual(element, layout, IsAutoFlip());
            return element;
        }

        /// <summary>
        /// Positions and transforms the label visual.
        /// </summary>
        internal static void ArrangeLabelVisual(UIElement uiElement, IOrientedAnchor layout, bool doAutoFlip)
        {
            // An up vector of exactly (0, -1) is the unrotated case, so the element is arranged
            // directly at its screen position and no matrix is built.
            if (layout.UpY == -1.0)
            {
                Rect size = new Rect(layout.AnchorX, layout.AnchorY - layout.Height, layout.Width, layout.Height);
                uiElement.SetValue(CanvasControl.CanvasControlArrangeRectProperty, size);
                uiElement.Arrange(size);
                return;
            }

            Matrix matrix;
            // A positive UpY means the up vector points down on screen, so without the flip the
            // text would be drawn upside down.
            if (doAutoFlip && layout.UpY > 0.0)
            {
                // The element is arranged above the origin, from -Height to 0, so that the anchor,
                // which is the bottom-left corner of the label, lands on the origin before the
                // matrix moves it.
                Rect size = new Rect(0, -(layout.Height), layout.Width, layout.Height);
                uiElement.SetValue(CanvasControl.CanvasControlArrangeRectProperty, size);
                uiElement.Arrange(size);

                // Columns (-UpY, UpX) and (-UpX, -UpY) rotate the local axes onto the label's
                // right and down directions. For up (0, -1) this is the identity rotation, and the
                // offset together with the translation by AnchorY + Height brings the bottom-left
                // corner back onto the anchor.
                matrix = new Matrix(-layout.UpY, layout.UpX, -layout.UpX, -layout.UpY, -layout.UpX * layout.Height, -layout.UpY * layout.Height);
                matrix.Translate(layout.AnchorX, layout.AnchorY + layout.Height);
                // Prepending a 180 degree turn about the centre of the arranged rect, (Width/2,
                // -Height/2), turns the text right side up while keeping it inside the same
                // oriented box.
                matrix.ScaleAtPrepend(-1, -1, layout.Width * 0.5, -layout.Height * 0.5);
            }
            else
            {
                Rect size = new Rect(0, -(layout.Height), layout.Width, layout.Height);
                uiElement.SetValue(CanvasControl.CanvasControlArrangeRectProperty, size);
                uiElement.Arrange(size);

                matrix = new Matrix(-layout.UpY, layout.UpX, -layout.UpX, -layout.UpY, layout.UpX * layout.Height, layout.UpY * layout.Height);
                matrix.Translate(layout.AnchorX, layout.AnchorY + layout.Height);
            }

            // A frozen or shared transform cannot be changed, so a new one is assigned. Otherwise
            // the existing matrix is updated in place so no new transform object is allocated.
            MatrixTransform transform = uiElement.RenderTransform as MatrixTransform;
            if (transform == null || transform.IsFrozen)
            {
                transform = new MatrixTransform(matrix);
                uiElement.RenderTransform = transform;
            }
            else
            {
                transform.Matrix = matrix;
            }
        }

        /// <summary>
        /// Gets the render context to use for the given context.
        /// </summary>
        protected virtual StyledItem<ILabel> CreateRenderContext(IPaintContext ctx)
        {
            return new UIElementLabelContext(ctx, item, style);
        }

        /// <summary>
        /// Updates the given visual for the current label.
        /// </summary>
        public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
        {
            UIElement old = oldVisual as UIElement;
            if (old == null || layout.Width < 0 || layout.Height < 0)
            {
                return CreateVisual(ctx);
            }

            double w = Layout.Width;
            double h = Layout.Height;
            FrameworkElement fe = old as FrameworkElement;
            if (fe != null)
            {
                // The element is re-measured only when its actual size differs from the layout,
                // which avoids a layout pass on every update.
                if (fe.ActualWidth != w || fe.ActualHeight != h)
                {
                    old.Measure(new System.Windows.Size(w, h));
                }
            }
            else
            {
                old.Measure(new System.Windows.Size(w, h));
            }

            // This branch repeats the placement done in ArrangeLabelVisual and must stay in step
            // with it, or updated labels would sit differently from newly created ones.
            if (layout.UpY == -1.0)
            {
                Rect size = new Rect(layout.AnchorX, layout.AnchorY - layout.Height, Layout.Width, Layout.Height);
                old.SetValue(CanvasControl.CanvasControlArrangeRectProperty, size);
                old.Arrange(size);
                // The unrotated path arranges the element at its screen position, so any rotation
                // left from an earlier update has to be cleared here.
                old.RenderTransform = Transform.Identity;
            } 
            else {
                Rect size = new Rect(0, -layout.Height, Layout.Width, Layout.Height);
                old.SetValue(CanvasControl.CanvasControlArrangeRectProperty, size);
                old.Arrange(size);
                Matrix m;
                if (IsAutoFlip() && layout.UpY > 0.0)
                {
                    m = new Matrix(-layout.UpY, layout.UpX, -layout.UpX, -layout.UpY, -layout.UpX * layout.Height, -layout.UpY * layout.Height);
                    m.Translate(layout.AnchorX, layout.AnchorY + layout.Height);
                    m.ScaleAtPrepend(-1, -1, layout.Width * 0.5, -layout.Height * 0.5);
                }
                else
                {
                    m = new Matrix(-layout.UpY, layout.UpX, -layout.UpX, -layout.UpY, layout.UpX * layout.Height, layout.UpY * layout.Height);
                    m.Translate(layout.AnchorX, layout.AnchorY + layout.Height);
                }

                MatrixTransform transform = old.RenderTransform as MatrixTransform;
                if (transform == null || transform.IsFrozen)
                {
                    transform = new MatrixTransform(m);
                    old.RenderTransform = transform;
                }
                else
                {
                    transform.Matrix = m;
                }
            }
            return old;
        }

        /// <summary>
        /// Gets the oriented layout of the label that is currently rendered.
        /// <para>
        /// This value is only available after <see cref="Configure"/> has been called.
        /// </para>
        /// </summary>
        public IOrientedAnchor Layout
        {
            get { return layout; }
        }

        /// <summary>
        /// Looks up the given type in the style's context lookup first and falls back to the base implementation.
        /// </summary>
        public override object Lookup(Type type)
        {
            // A lookup entry supplied by the style takes precedence over the base behaviour.
            return style.ContextLookup.Lookup(item, type) ?? base.Lookup(type);
        }


        /// <summary>
        /// Determines whether or not the given point is deemed to be a hit for the label.
        /// <para>
        /// If the style has an outline shape, the point is tested against that shape in the 
        /// coordinate system of the oriented label layout.
        /// </para>
        /// </summary>
        public override bool IsHit(PointD p, ICanvasContext ctx)
        {
            IOrientedAnchor layout = this.layout;
            if (style.OutlineShape == null) {
                // Without an outline shape, the oriented rectangle widened by the hit test radius
                // decides the hit on its own.
                return OrientedRectangleExtensions.Contains(layout, p, ctx.HitTestRadius);
            }
            // This cheap rectangle test runs first, so the outline path is only built for points
            // near the label.
            if (!OrientedRectangleExtensions.Contains(layout, p, ctx.HitTestRadius))
            {
                return false;
            }

            GeometryPath nodeBox = ShapeNodeStyleRenderer.BuildOutlinePath(style.OutlineShape, new Canvas.Geometry.Rectangle(0, 0, layout.Width, layout.Height));

            double ra = layout.AnchorX;
            double rb = layout.AnchorY;
            double w = layout.Width;
            double h = layout.Height;
            if (w < 0)
            {
                return false;
            }
            if (h < 0)
            {
                return false;
            }

            p.X -= ra;
            p.Y -= rb;
            // w + h bounds any distance from the anchor to a point of the box, whatever its
            // rotation. This gives a fast reject before the point is rotated.
            double maxX = w + h + ctx.HitTestRadius;
            if (p.X < -maxX)
            {
                return false;
            }
            if (p.X > maxX)
            {
                return false;
            }
            if (p.Y < -maxX)
            {
                return false;
            }
            if (p.Y > maxX)
            {
                return false;
            }

            double vx = layout.UpX;
            double vy = layout.UpY;
            // This maps the anchor-relative point into label coordinates using the right vector
            // (-vy, vx) and the up vector. With up (0, -1), the point (3, -2) becomes (3, h - 2), so y
            // grows downwards as it does in the outline box. A flipped label is drawn turned by a
            // half turn, so both axes are mirrored back.
            PointD p2 = new PointD(p.X * -vy + p.Y * vx, h - (p.X * vx + p.Y * vy));
            if (IsAutoFlip() && vy > 0.0)
            {
                p2 = new PointD(w - p2.X, h - p2.Y);
            }

            // An empty layout gives no outline path, so the rectangle hit above stands.
            if (nodeBox == null || nodeBox.Contains(p2, ctx.HitTestRadius))
            {
                return true;
            }
            return nodeBox.OutlineContains(p2, ctx.HitTestRadius);
        }

        /// <summary>
        /// Determines whether or not the label is intersected by the given marquee selection box.
        /// </summary>
        public override bool IsInBox(RectD box, ICanvasContext ctx)
        {
            return box.IntersectsOriented(layout, ctx.HitTestRadius);
        }

        /// <summary>
        /// Returns the bounding box of the oriented label layout.
        /// </summary>
        public override RectD GetBounds(ICanvasContext ctx)
        {
            return OrientedRectangleExtensions.GetBounds(layout);
        }

        /// <summary>
        /// Determines whether or not the label is intersected by the 
        /// given clipping area.
        /// </summary>
        /// <returns><see langword="true" /> if the label intersects the given clip; otherwise, <see langword="false" /> .</returns>
        public override bool IsVisible(RectD clip, ICanvasContext ctx)
        {
            // This test uses the item's current layout rather than the configured one, with a
            // fixed margin of 2 so that outlines touching the clip still count as visible.
            return clip.IntersectsOriented(item.Layout, 2);
        }

        /// <summary>
        /// Returns the shared instance of <see cref="LabelStyleDescriptor"/>.
        /// </summary>
        protected override ICanvasObjectDescriptor CreateStyleDescriptor()
        {
            return LabelStyleDescriptor.Instance;
        }

        /// <summary>
        /// Returns the preferred size of the label.
        /// </summary>
        /// <remarks>
        /// The visual is measured without constraints; if it cannot be measured, a default size is returned.
        /// </remarks>
        protected virtual SizeD GetPreferredSize()
        {
            Visual visual;
            // An unsized layout gets a presenter laid out in a large 1000 by 1000 area, so that
            // the content can report its natural size.
            if (layout.Width < 0 || layout.Height < 0)
            {
                visual = UIElementStyle<ILabel>.CreateStyledPresenter(CreateRenderContext(null), (IUIElementStyle<ILabel>)style, new Rect(0, 0, 1000, 1000));
            }
            else
            {
                visual = CreateVisual(null);
            }
            UIElement element = visual as UIElement;
            if (element != null)
            {
                element.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                System.Windows.Size size = element.DesiredSize;
                if (element.IsMeasureValid)
                {
                    // Adding 0.5 and rounding away from zero rounds up to the next whole pixel,
                    // for example 12.2 becomes 13 and 12.0 becomes 13.
                    return new SizeD(Math.Round(size.Width + 0.5, MidpointRounding.AwayFromZero), Math.Round(size.Height + 0.5, MidpointRounding.AwayFromZero));
                }
            }
            // This fallback size is used when no UIElement is produced or its measure is not
            // valid.
            return new SizeD(50.0, 10.0);
        }

        /// <summary>
        /// Gets the preferred size for the given label and the given style.
        /// </summary>
        /// <param name="label">The label to retrieve size information from.</param>
        /// <param name="style">The style to take rendering parameters from.</param>
        /// <returns>The preferred size for the label.</returns>
        public virtual SizeD GetPreferredSize(ILabel label, ILabelStyle style)
        {
            // This overwrites the renderer's current item and style, so it must not be interleaved
            // with a render call that uses the same instance.
            SetItem(label);
            SetStyle((ILabelOutlineStyle)style);
            Configure();
            return GetPreferredSize();
        }

        /// <summary>
        /// Returns the flag indicating whether to automatically flip the label if its up vector points down.
        /// </summary>
        protected virtual bool IsAutoFlip()
        {
            return style.AutoFlip;
        }

        /// <summary>
        /// Stores the layout of the current label.
        /// </summary>
        protected override void Configure()
        {
            layout = item.Layout;
        }
    }
}
