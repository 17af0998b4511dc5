using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using JetBrains.Annotations;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zaldaNia.Graph.Styles
{
    /// <summary>
    /// Renders, measures and hit-tests labels that use a <see cref="DefaultLabelStyle" />.
    /// </summary>
    public class DefaultLabelStyleRenderer : ILabelStyleRenderer, IBoundsProvider, IVisibilityTestable, IMarqueeTestable, IHitTestable, ILookup, IVisualCreator
    {
        /// <summary>
        /// Splits on "\n" and "\r\n" alike. A lone "\r" is not a break, so such text stays on one
        /// line.
        /// </summary>
        private static readonly Regex NewlineSplitRegex = new Regex("\r?\n");

        /// <summary>
        /// This field and the two below are shared across calls. Each Get* method reconfigures the
        /// single instance and returns it, so a returned object reflects only the label it was last
        /// configured with.
        /// </summary>
        private IOrientedRectangle _layout;
        private DefaultLabelStyle _style;
        private ILabel _label;

        /// <summary>
        /// Gets the layout that is used for calculating the area that is covered by the label visualization.
        /// </summary>
        [NotNull]
        protected IOrientedRectangle Layout
        {
            set
            {
                this._layout = value;
            }
            get
            {
                return this._layout;
            }
        }

        /// <summary>
        /// Gets the style that defines the look of the label.
        /// </summary>
        [NotNull]
        protected DefaultLabelStyle Style
        {
            set
            {
                this._style = value;
            }
            get
            {
                return this._style;
            }
        }

        /// <summary>
        /// Gets the <see cref="T:zaldaNia.Graph.ILabel" /> to use this style with.
        /// </summary>
        [NotNull]
        protected ILabel Label
        {
            set
            {
                this._label = value;
            }
            get
            {
                return this._label;
            }
        }

        /// <summary>
        /// Initializes this instance so it reflects the current state of the label.
        /// Sub-classes that overwrite this method need to keep <see cref="P:zaldaNia.Graph.Styles.DefaultLabelStyleRenderer.Layout" /> up to date.
        /// </summary>
        protected virtual void Init()
        {
            // Only the layout is cached here. Text and style are read from the label and style
            // whenever they are used.
            this.Layout = Lookups.GetLayout(this._label);
        }

        /// <summary>
        /// Configures this instance for the given label and style.
        /// </summary>
        /// <param name="label">The <see cref="T:zaldaNia.Graph.ILabel" /> to use this style with.</param>
        /// <param name="style">The <see cref="T:zaldaNia.Graph.Styles.DefaultLabelStyle" /> used to configure the shape.</param>
        /// <returns>This instance, or an empty implementation if the style is not a <see cref="T:zaldaNia.Graph.Styles.DefaultLabelStyle" />.</returns>
        [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
        public virtual IVisualCreator GetVisualCreator(ILabel label, ILabelStyle style)
        {
            // A style of another type gets the shared void implementation. This instance keeps
            // whatever label and style it held before.
            DefaultLabelStyle configuredStyle = style as DefaultLabelStyle;
            if (configuredStyle == null)
                return VoidVisualCreator.Instance;
            // Style and label must be set before Init, because overrides of Init may read either
            // of them.
            this.Style = configuredStyle;
            this.Label = label;
            this.Init();
            return this;
        }

        /// <summary>
        /// Configures this instance for the given label and style.
        /// </summary>
        /// <param name="label">The <see cref="T:zaldaNia.Graph.ILabel" /> to use this style with.</param>
        /// <param name="style">The <see cref="T:zaldaNia.Graph.Styles.DefaultLabelStyle" /> used to configure the shape.</param>
        /// <returns>This instance, or an empty implementation if the style is not a <see cref="T:zaldaNia.Graph.Styles.DefaultLabelStyle" />.</returns>
        [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
        public virtual IBoundsProvider GetBoundsProvider(ILabel label, ILabelStyle style)
        {
            DefaultLabelStyle configuredStyle = style as DefaultLabelStyle;
            if (configuredStyle == null)
                return VoidBoundsProvider.Instance;
            this.Style = configuredStyle;
            this.Label = label;
            this.Init();
            return this;
        }

        /// <summary>
        /// Configures this instance for the given label and style.
        /// </summary>
        /// <param name="label">The <see cref="T:zaldaNia.Graph.ILabel" /> to use this style with.</param>
        /// <param name="style">The <see cref="T:zaldaNia.Graph.Styles.DefaultLabelStyle" /> used to configure the shape.</param>
        /// <returns>This instance, or an empty implementation if the style is not a <see cref="T:zaldaNia.Graph.Styles.DefaultLabelStyle" />.</returns>
        [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
        public virtual IHitTestable GetHitTestable(ILabel label, ILabelStyle style)
        {
            DefaultLabelStyle configuredStyle = style as DefaultLabelStyle;
            if (configuredStyle == null)
                return VoidHitTestable.Instance;
            this.Style = configuredStyle;
            this.Label = label;
            this.Init();
            return this;
        }

        /// <summary>
        /// Configures this instance for the given label and style.
        /// </summary>
        /// <param name="label">The <see cref="T:zaldaNia.Graph.ILabel" /> to use this style with.</param>
        /// <param name="style">The <see cref="T:zaldaNia.Graph.Styles.DefaultLabelStyle" /> used to configure the shape.</param>
        /// <returns>This instance, or an empty implementation if the style is not a <see cref="T:zaldaNia.Graph.Styles.DefaultLabelStyle" />.</returns>
        [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
        public virtual IMarqueeTestable GetMarqueeTestable(ILabel label, ILabelStyle style)
        {
            DefaultLabelStyle configuredStyle = style as DefaultLabelStyle;
            if (configuredStyle == null)
                return VoidMarqueeTestable.Instance;
            this.Style = configuredStyle;
            this.Label = label;
            this.Init();
            return this;
        }

        /// <summary>
        /// Configures this instance for the given label and style.
        /// </summary>
        /// <param name="label">The <see cref="T:zaldaNia.Graph.ILabel" /> to use this style with.</param>
        /// <param name="style">The <see cref="T:zaldaNia.Graph.Styles.DefaultLabelStyle" /> used to configure the shape.</param>
        /// <returns>This instance, or an empty implementation if the style is not a <see cref="T:zaldaNia.Graph.Styles.DefaultLabelStyle" />.</returns>
        [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
        public virtual IVisibilityTestable GetVisibilityTestable(ILabel label, ILabelStyle style)
        {
            DefaultLabelStyle configuredStyle = style as DefaultLabelStyle;
            if (configuredStyle == null)
                return VoidVisibilityTestable.Instance;
            // Init is not called here, so Layout can be stale. IsVisible does not depend on it,
            // because it reads the label's layout itself.
            this.Style = configuredStyle;
            this.Label = label;
            return this;
        }

        /// <summary>
        /// Configures this instance for the given label and style.
        /// </summary>
        /// <param name="label">The <see cref="T:zaldaNia.Graph.ILabel" /> to use this style with.</param>
        /// <param name="style">The <see cref="T:zaldaNia.Graph.Styles.DefaultLabelStyle" /> used to configure the shape.</param>
        /// <returns>This instance, or an empty implementation if the style is not a <see cref="T:zaldaNia.Graph.Styles.DefaultLabelStyle" />.</returns>
        [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
        public virtual ILookup GetContext(ILabel label, ILabelStyle style)
        {
            DefaultLabelStyle configuredStyle = style as DefaultLabelStyle;
            if (configuredStyle == null)
                return EmptyLookup.Instance;
            // Init is deferred to Lookup, which runs it only when a matching type is actually
            // requested.
            this.Style = configuredStyle;
            this.Label = label;
            return this;
        }

        /// <summary>
        /// Returns this instance if it is of the queried type.
        /// </summary>
        /// <param name="type">The query type.</param>
        /// <returns>This instance or null.</returns>
        public virtual object Lookup(Type type)
        {
            // Init refreshes Layout, because GetContext leaves it untouched and the caller is
            // about to use this instance as the queried interface.
            if (type.IsInstanceOfType(this))
            {
                this.Init();
                return this;
            }
            else
                return null;
        }

        /// <summary>
        /// Determines if a point is inside the visual representation of the label.
        /// </summary>
        /// <param name="context">The input mode context.</param>
        /// <param name="location">The coordinates to test.</param>
        /// <returns>True, if <paramref name="location" /> hits the label. False otherwise.</returns>
        [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool IsHit(IInputModeContext context, PointD location)
        {
            // The hit radius from the input context widens the layout, so points just outside the
            // label still count as hits.
            return this.Layout.Hits(location, context.HitTestRadius);
        }

        /// <summary>
        /// Determines whether the provided <paramref name="rectangle" /> intersects with the label's layout.
        /// </summary>
        /// <param name="context">The input mode context.</param>
        /// <param name="rectangle">Rectangle to test.</param>
        /// <returns>True if <paramref name="rectangle" /> intersects with the label, false otherwise.</returns>
        [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool IsInBox(IInputModeContext context, RectD rectangle)
        {
            return rectangle.Intersects(this.Layout, context.HitTestRadius);
        }

        /// <summary>
        /// Provides the bounds of the rendered label.
        /// </summary>
        /// <param name="context">The canvas context.</param>
        /// <returns>A rectangle describing the bounds of the label.</returns>
        [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
        public virtual RectD GetBounds(ICanvasContext context)
        {
            return this.Layout.GetBounds();
        }

        /// <summary>
        /// Determines whether the label would be visible in the given rectangle.
        /// </summary>
        /// <param name="context">The canvas context.</param>
        /// <param name="rectangle">Rectangle to test.</param>
        /// <returns>True if <paramref name="rectangle" /> intersects with the label, false otherwise.</returns>
        [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool IsVisible(ICanvasContext context, RectD rectangle)
        {
            // The layout is read fresh from the label rather than from Layout, because
            // GetVisibilityTestable never calls Init. The fixed margin of 2 lets labels touching
            // the rectangle's edge count as visible.
            return rectangle.Intersects(Lookups.GetLayout(this._label), 2.0);
        }

        /// <summary>
        /// Calculates the preferred size of the label.
        /// </summary>
        /// <returns>A <see cref="T:zaldaNia.Geometry.SizeD" /> instance with the desired size of the label.</returns>
        /// <param name="label">The label to provide with this instance.</param>
        /// <param name="style">The style to configure this instance with.</param>
        public SizeD GetPreferredSize(ILabel label, ILabelStyle style)
        {
            this._label = label;
            // A direct cast, so a style that is not a DefaultLabelStyle throws
            // InvalidCastException here. It does not fall back to a void result like the Get*
            // methods.
            this._style = (DefaultLabelStyle)style;
            this.Init();
            return this.GetPreferredSize();
        }

        /// <summary>
        /// Determines whether the visualization should be rendered in right-to-left direction.
        /// </summary>
        /// <param name="context">The render context.</param>
        /// <param name="drawingContext">The drawing context that is used for rendering.</param>
        /// <returns>True if the right-to-left direction should be used, false otherwise.</returns>
        protected virtual bool IsRTLText([NotNull] IRenderContext context, [NotNull] DrawingContext drawingContext)
        {
            // Assumes any non-null render target is a FrameworkElement; the cast throws otherwise.
            // A null target always means left-to-right.
            return context.RenderTarget != null && ((FrameworkElement)context.RenderTarget).FlowDirection == FlowDirection.RightToLeft;
        }

        /// <summary>
        /// Provides the vertical alignment of the label text.
        /// </summary>
        protected virtual VerticalAlignment GetVAlign()
        {
            return this._style.VerticalTextAlignment;
        }

        /// <summary>
        /// Provides whether the text should be clipped.
        /// </summary>
        protected virtual bool ClipText()
        {
            return this._style.ClipText;
        }

        /// <summary>
        /// Provides whether the text should be flipped if needed.
        /// </summary>
        protected virtual bool AutoFlip()
        {
            return this._style.AutoFlip;
        }

        /// <summary>
        /// Calculates the preferred size of the label.
        /// </summary>
        /// <returns>A <see cref="T:zaldaNia.Geometry.SizeD" /> instance with the desired size of the label.</returns>
        protected virtual SizeD GetPreferredSize()
        {
            double width = 0.0;
            double height = 0.0;
            var textStyle = this._style;
            bool isWrapping = textStyle.TextWrapping != TextWrapping.NoWrap;
            var size = textStyle.MaximumSize;
            double maxWidth = size.Width;
            var min = textStyle.MinimumSize;
            var insets1 = textStyle.Insets;
            // Wrapping padding is only a lower bound on each inset. With insets of 2 and padding
            // of 5, every side becomes 5; without wrapping, the insets apply unchanged.
            double padding = isWrapping ? textStyle.TextWrappingPadding : 0.0;
            double newLeft = Math.Max(insets1.Left, padding);
            double newTop = Math.Max(insets1.Top, padding);
            double newRight = Math.Max(insets1.Right, padding);
            double newBottom = Math.Max(insets1.Bottom, padding);
            double enlargementAbsolute = DefaultLabelStyle.EnlargementAbsolute;
            double enlargementRelative = DefaultLabelStyle.EnlargementRelative;
            Brush textBrush = textStyle.TextBrush;
            // With no text brush, the text area counts as empty, but enlargement, insets and
            // minimum size still apply below.
            if (textBrush != null)
            {
                FormattedText ff = this.CreateFormattedText(this.Label.Text, textBrush);
                if (isWrapping && maxWidth < double.PositiveInfinity)
                {
                    // Inverts the enlargement applied after measuring, so the enlarged text plus
                    // insets fits within the maximum width. For example, max 100, insets 5+5,
                    // absolute 2, relative 1.2 gives (100-10-2)/1.2 ≈ 73.3.
                    double maxTextWidth = (maxWidth - newLeft - newRight - enlargementAbsolute) / enlargementRelative;
                    // A non-positive result leaves the text unconstrained instead of setting an
                    // invalid MaxTextWidth.
                    if (maxTextWidth > 0.0)
                        ff.MaxTextWidth = maxTextWidth;
                }
                width = ff.Width;
                height = ff.Height;
            }
            // Enlargement is applied to the raw text extent before the insets are added, so insets
            // are never scaled.
            width = width * enlargementRelative + enlargementAbsolute;
            height = height * enlargementRelative + enlargementAbsolute;
            // The enlarged text size is kept without insets; the pill and hexagon branch below
            // needs it to recompute the insets against the curved ends.
            double textWidth = width;
            double textHeight = height;
            width += newLeft + newRight;
            height += newTop + newBottom;
            LabelShape shape = textStyle.Shape;
            // Pill and hexagon ends cut into the rectangle, so the plain insets may not keep the
            // text clear of the outline. This is only done when the text is not already wrapped
            // into a shaped area.
            if ((!isWrapping || textStyle.TextWrappingShape == TextWrappingShape.Rectangle)
                && (shape == LabelShape.Pill || shape == LabelShape.Hexagon))
            {
                // The shape is evaluated at the size it will finally be clamped to, because the
                // depth of the curved ends depends on the shorter side.
                double clampedWidth = Math.Max(min.Width, Math.Min(maxWidth, width));
                double clampedHeight = Math.Max(min.Height, Math.Min(size.Height, height));
                // The rounded or pointed ends sit on the shorter axis. A wide label grows
                // horizontally, and a tall label grows vertically.
                if (clampedWidth >= clampedHeight)
                {
                    double halfHeight = clampedHeight * 0.5;
                    // The inset is how far the outline lies inside the bounding box at the text's
                    // top or bottom edge. For a pill of height 20 with inset 4: halfHeight 10,
                    // shape y 8, inset 2.
                    double inset = halfHeight - GetShapeY(shape, halfHeight, Math.Min(newTop, newBottom));
                    double leftInset = Math.Max(inset, newLeft);
                    double rightInset = Math.Max(inset, newRight);
                    // The extra 1 leaves room so rounding in the outline does not touch the text.
                    width = Math.Max(clampedWidth, textWidth + leftInset + rightInset) + 1.0;
                }
                else
                {
                    double halfWidth = clampedWidth * 0.5;
                    double inset = halfWidth - GetShapeY(shape, halfWidth, Math.Min(newLeft, newRight));
                    double topInset = Math.Max(inset, newTop);
                    double bottomInset = Math.Max(inset, newBottom);
                    height = Math.Max(clampedHeight, textHeight + topInset + bottomInset) + 1.0;
                }
            }
            // Minimum is applied before maximum, so when the minimum exceeds the maximum, the
            // maximum wins.
            width = Math.Min(Math.Max(width, min.Width), maxWidth);
            height = Math.Min(Math.Max(height, min.Height), size.Height);
            return this.FinishPreferredSize(new SizeD(width, height));
        }

        /// <summary>
        /// Returns the half-width of the shape's end at distance y from the bounding edge. For a
        /// hexagon the side is a 45° line, so it equals y. For a pill it is the chord of a circle
        /// of radius halfHeight: halfHeight 10, y 4 gives sqrt(100-36) = 8.
        /// </summary>
        private static double GetShapeY(LabelShape shape, double halfHeight, double y)
        {
            if (shape == LabelShape.Hexagon)
                return y;
            // At or beyond the centre line the pill end is fully open; at or above the edge it has
            // no width.
            if (y > 0.0)
            {
                if (y < halfHeight)
                {
                    double d = halfHeight - y;
                    return Math.Sqrt(halfHeight * halfHeight - d * d);
                }
                else
                    return halfHeight;
            }
            else
                return 0.0;
        }

        /// <summary>
        /// Method that performs the last steps before the size is returned in <see cref="M:zaldaNia.Graph.Styles.DefaultLabelStyleRenderer.GetPreferredSize" />.
        /// Sub classes may overwrite this if they need to do so.
        /// </summary>
        /// <param name="presult">The computed size.</param>
        protected virtual SizeD FinishPreferredSize(SizeD presult)
        {
            // Rounds up to whole units, so 12.2 × 7.01 becomes 13 × 8 and the text never gets less
            // room than it measured.
            return new SizeD(Math.Ceiling(presult.Width), Math.Ceiling(presult.Height));
        }

        /// <summary>
        /// Creates the visual appearance of the label.
        /// </summary>
        /// <param name="context">The <see cref="T:zaldaNia.Controls.IRenderContext" />.</param>
        /// <returns>The <see cref="T:System.Windows.Media.Visual" /> that represents the rendering.</returns>
        public virtual Visual CreateVisual(IRenderContext context)
        {
            DrawingVisual drawingVisual = new DrawingVisual();
            // Stores a snapshot of every input that affects the drawing, so UpdateVisual can
            // decide whether a redraw is needed.
            drawingVisual.SetRenderDataCache(new LabelInfo(this._style, this._label.Text, this.Layout.ToSizeD(), this.GetVAlign(), this.ClipText()));
            this.RenderLabel(context, drawingVisual);
            return drawingVisual;
        }

        /// <summary>
        /// The <see cref="T:zaldaNia.Graph.Labels.ITextWrappingStyle" /> that needs to be used, or null if the text is wrapped in the plain rectangle.
        /// </summary>
        [CanBeNull]
        protected virtual ITextWrappingStyle GetTextWrappingStyle()
        {
            TextWrappingShape wrappingShape = this._style.TextWrappingShape;
            if (wrappingShape == TextWrappingShape.Rectangle)
                return null;
            // A rectangle label shape with LabelShape wrapping is the same as plain rectangle
            // wrapping, so the cheaper FormattedText path is used.
            if (wrappingShape == TextWrappingShape.LabelShape && this._style.Shape == LabelShape.Rectangle)
                return null;
            double a1 = this._style.TextWrappingPadding;
            InsetsD insets = this._style.Insets;
            // The offsets are negated insets, possibly raised to the wrapping padding. They place
            // the shape's origin relative to the text origin, which is later shifted by left/top.
            double num1 = -Math.Max(insets.Left, a1);
            double num2 = -Math.Max(insets.Top, a1);
            // The size is taken from the label's current layout, not from Layout, so the wrapping
            // area matches the label even before Init runs.
            IOrientedRectangle layout1 = Lookups.GetLayout(this._label);
            double width1 = layout1.Width;
            double height1 = layout1.Height;
            switch (wrappingShape)
            {
                case TextWrappingShape.Hexagon:
                    return TextWrappingStyles.CreateHexagon(num1, num2, width1, height1, a1);
                case TextWrappingShape.Trapez2:
                    return TextWrappingStyles.CreateTrapez2(num1, num2, width1, height1, a1);
                case TextWrappingShape.Octagon:
                    return TextWrappingStyles.CreateOctagon(num1, num2, width1, height1, a1);
                case TextWrappingShape.Trapez:
                    return TextWrappingStyles.CreateTrapez(num1, num2, width1, height1, a1);
                case TextWrappingShape.RoundRectangle:
                    return TextWrappingStyles.CreateRoundRectangle(10.0, num1, num2, width1, height1, a1);
                case TextWrappingShape.Triangle2:
                    return TextWrappingStyles.CreateTriangle2(num1, num2, width1, height1, a1);
                case TextWrappingShape.Ellipse:
                    return TextWrappingStyles.CreateEllipse(num1, num2, width1, height1, a1);
                case TextWrappingShape.Triangle:
                    return TextWrappingStyles.CreateTriangle(num1, num2, width1, height1, a1);
                case TextWrappingShape.LabelShape:
                    switch (this._style.Shape)
                    {
                        case LabelShape.RoundRectangle:
                            // Radius 5 matches the fixed corner radius the background uses for
                            // RoundRectangle labels.
                            return TextWrappingStyles.CreateRoundRectangle(5.0, num1, num2, width1, height1, a1);
                        case LabelShape.Pill:
                            return TextWrappingStyles.CreatePill(num1, num2, width1, height1, a1);
                        case LabelShape.Hexagon:
                            return TextWrappingStyles.CreateLabelHexagon(num1, num2, width1, height1, a1);
                        default:
                            return null;
                    }
                case TextWrappingShape.Diamond:
                    return TextWrappingStyles.CreateDiamond(num1, num2, width1, height1, a1);
                case TextWrappingShape.ShearedRectangle:
                    return TextWrappingStyles.CreateShearedRectangle(num1, num2, width1, height1, a1);
                case TextWrappingShape.ShearedRectangle2:
                    return TextWrappingStyles.CreateShearedRectangle2(num1, num2, width1, height1, a1);
                case TextWrappingShape.Pill:
                    return TextWrappingStyles.CreatePill(num1, num2, width1, height1, a1);
                case TextWrappingShape.Hexagon2:
                    return TextWrappingStyles.CreateHexagon2(num1, num2, width1, height1, a1);
                default:
                    return null;
            }
        }

        private void RenderLabel(IRenderContext context, DrawingVisual dv)
        {
            // The content is drawn in local coordinates of width × height. Position, rotation and
            // flipping all come from the transform set afterwards.
            using (DrawingContext drawingContext = dv.RenderOpen())
                this.RenderLabelContentCore(context, drawingContext, this.Layout.Width, this.Layout.Height);
            Matrix transform = GetLabelTransform(context, this.Layout, this.AutoFlip());
            // UpdateVisual relies on this always being a MatrixTransform, so its matrix can be
            // replaced without redrawing.
            dv.Transform = new MatrixTransform(transform);
        }

        /// <summary>
        /// Updates the visual appearance of the label given a context
        /// and a potentially existing Visual.
        /// </summary>
        /// <remarks>
        /// The incoming <paramref name="visual" /> is reused; it is only redrawn if the label or its style have changed.
        /// </remarks>
        /// <param name="context">The <see cref="T:zaldaNia.Controls.IRenderContext" />.</param>
        /// <param name="visual">
        /// The <see cref="T:System.Windows.Media.Visual" /> that represents the rendering
        /// of the last rendering pass or null if no visual rendering been done so far.
        /// </param>
        /// <returns>The <see cref="T:System.Windows.Media.Visual" /> that represents the rendering.</returns>
        public virtual Visual UpdateVisual(IRenderContext context, Visual visual)
        {
            DrawingVisual drawingVisual = visual as DrawingVisual;
            if (drawingVisual == null)
                return this.CreateVisual(context);
            LabelInfo info = drawingVisual.GetRenderDataCache<LabelInfo>();
            // IsChanged also stores the new values when it reports a change, so the next call
            // compares against this pass.
            if (info != null && !info.IsChanged(this.Style, this._label.Text, this.Layout.ToSizeD(), this.GetVAlign(), this.ClipText()))
            {
                ((MatrixTransform)drawingVisual.Transform).Matrix = GetLabelTransform(context, this.Layout, this.AutoFlip());
                // Only the placement changed, so just the transform matrix is replaced and the
                // drawing is reused.
                return drawingVisual;
            }
            this.RenderLabel(context, drawingVisual);
            return drawingVisual;
        }

        private static Matrix GetLabelTransform(IRenderContext context, IOrientedRectangle layout, bool autoFlip)
        {
            return zaldaNia.Graph.Styles.Visuals.GetLabelTransformCore(context, layout, autoFlip);
        }

        /// <summary>
        /// Renders the background and the text of the label.
        /// </summary>
        /// <param name="context">The <see cref="T:zaldaNia.Controls.IRenderContext" />.</param>
        /// <param name="drawingContext">The drawing context that is used to render the label.</param>
        /// <param name="width">The width of the box.</param>
        /// <param name="height">The height of the box.</param>
        private void RenderLabelContentCore(IRenderContext context, DrawingContext drawingContext, double width, double height)
        {
            // Negative sizes draw nothing at all, not even the background.
            if (width < 0.0)
                return;
            if (height < 0.0)
                return;
            Brush brush = this._style.BackgroundBrush;
            // The background is drawn when either a fill or an outline is set. A missing one is
            // passed as null and simply omitted.
            if (brush != null || this._style.BackgroundPen != null)
                this.RenderBackground(drawingContext, width, height);
            brush = this._style.TextBrush;
            if (brush == null)
                return;
            // Empty text still leaves the background in place.
            if (string.IsNullOrEmpty(this.Label.Text))
                return;
            bool isWrapping = this._style.TextWrapping != TextWrapping.NoWrap;
            double padding = isWrapping ? this._style.TextWrappingPadding : 0.0;
            var insets1 = this._style.Insets;
            double left = Math.Max(insets1.Left, padding);
            double top = Math.Max(insets1.Top, padding);
            double right = Math.Max(insets1.Right, padding);
            double bottom = Math.Max(insets1.Bottom, padding);
            double contentWidth = width - left - right;
            double contentHeight = height - top - bottom;
            // When the insets exceed the box, only the background is drawn.
            if (contentWidth < 0.0)
                return;
            if (contentHeight < 0.0)
                return;
            LabelShape shape = this._style.Shape;
            if ((!isWrapping || this._style.TextWrappingShape == TextWrappingShape.Rectangle)
                && (shape == LabelShape.Pill || shape == LabelShape.Hexagon))
            {
                // Repeats the shape-inset logic of GetPreferredSize, so text is placed within the
                // area that was measured for it.
                if (width >= height)
                {
                    double halfHeight = height * 0.5;
                    double inset = halfHeight - GetShapeY(shape, halfHeight, Math.Min(top, bottom));
                    // Only the insets that are smaller than the shape's curve are enlarged, and
                    // the content shrinks by the same amount.
                    if (inset > left)
                    {
                        contentWidth -= inset - left;
                        left = inset;
                    }
                    if (inset > right)
                        contentWidth -= inset - right;
                    // If the ends leave no room for text, nothing is drawn.
                    if (contentWidth < 0.0)
                        return;
                }
                else
                {
                    double halfWidth = width * 0.5;
                    double inset = halfWidth - GetShapeY(shape, halfWidth, Math.Min(left, right));
                    if (inset > top)
                    {
                        contentHeight -= inset - top;
                        top = inset;
                    }
                    if (inset > bottom)
                        contentHeight -= inset - bottom;
                    if (contentHeight < 0.0)
                        return;
                }
            }

            // Counts every push onto the drawing context, so the loop at the end pops exactly as
            // many.
            int pushCount = 0;
            VerticalAlignment vAlign = this.GetVAlign();
            bool rtlText = this.IsRTLText(context, drawingContext);
            if (rtlText)
            {
                pushCount++;
                // Mirrors horizontally about x = width / 2, so the text is laid out left to
                // right and shows reversed within the box width.
                drawingContext.PushTransform(new MatrixTransform(-1.0, 0.0, 0.0, 1.0, width, 0.0));
            }
            if (this.ClipText())
            {
                // The clip uses the inset content rectangle, so text never draws over the padding.
                drawingContext.PushClip(new RectangleGeometry(new Rect(left, top, contentWidth, contentHeight)));
                pushCount++;
            }

            if (isWrapping)
            {
                ITextWrappingStyle wrappingStyle = this.GetTextWrappingStyle();
                if (wrappingStyle == null)
                {
                    // With no wrapping shape, FormattedText wraps the text itself within the
                    // content width.
                    FormattedText ff = this.CreateFF(context, brush, rtlText, this.Label.Text);
                    ff.MaxTextWidth = contentWidth;
                    this.RenderText(drawingContext, ff, contentHeight, vAlign, left, top);
                }
                else
                {
                    if (this.ClipText())
                    {
                        // Adds a second clip, so text is cut to the wrapping shape as well as the
                        // content rectangle.
                        Geometry clip = wrappingStyle.CreateGeometry(new Matrix2D(1.0, 0.0, 0.0, 1.0, left, top), FillMode.Always);
                        drawingContext.PushClip(clip);
                        pushCount++;
                    }
                    this.RenderWrappedText(drawingContext, left, top, contentWidth, contentHeight, wrappingStyle);
                }
            }
            else
            {
                bool isTrimming = this._style.TextTrimming != TextTrimming.None;
                // Trimming applies per line, so the text is split and each line gets its own
                // single-line FormattedText. Without trimming, the whole text is drawn as one
                // block with its own line breaks.
                string[] lines = isTrimming ? NewlineSplitRegex.Split(this.Label.Text) : new string[] { this.Label.Text };
                for (int index = 0; index < lines.Length; index++)
                {
                    FormattedText ff = this.CreateFF(context, brush, rtlText, lines[index]);
                    if (isTrimming)
                    {
                        ff.MaxTextWidth = contentWidth;
                        ff.MaxLineCount = 1;
                    }
                    double x;
                    if (isTrimming)
                    {
                        // Trimmed lines already have MaxTextWidth set, so FormattedText aligns
                        // them inside that width itself. Untrimmed text has no width, so the
                        // anchor point must move instead.
                        x = left;
                    }
                    else
                    {
                        switch (ff.TextAlignment)
                        {
                            case TextAlignment.Right:
                                x = left + contentWidth;
                                break;
                            case TextAlignment.Center:
                                x = left + contentWidth * 0.5;
                                break;
                            default:
                                x = left;
                                break;
                        }
                    }
                    double y;
                    switch (vAlign)
                    {
                        case VerticalAlignment.Center:
                        case VerticalAlignment.Stretch:
                            // Centres the whole block of lines. Each line is assumed to be as tall
                            // as the current one: three lines of 10 in a height of 50 start at top
                            // + 10.
                            y = top + (contentHeight - ff.Height * lines.Length) * 0.5 + ff.Height * index;
                            break;
                        case VerticalAlignment.Bottom:
                            // Lines are stacked upwards from the bottom edge, with the last line
                            // ending exactly at it.
                            y = top + contentHeight - ff.Height * (lines.Length - index);
                            break;
                        default:
                            y = top + ff.Height * index;
                            break;
                    }
                    drawingContext.DrawText(ff, new Point(x, y));
                }
            }

            // Pops in one pass at the end, so every path that pushes must reach this point. The
            // early returns above all happen before the first push.
            for (int index = 0; index < pushCount; index++)
                drawingContext.Pop();
        }

        /// <summary>
        /// Renders the background of the label in the shape of the style.
        /// </summary>
        /// <param name="context">The drawing context.</param>
        /// <param name="width">The width of the visual representation.</param>
        /// <param name="height">The height of the visual representation.</param>
        private void RenderBackground(DrawingContext context, double width, double height)
        {
            Pen border = this._style.BackgroundPen;
            Brush brush = this._style.BackgroundBrush;
            switch (this._style.Shape)
            {
                case LabelShape.Pill:
                    // Radius is half the shorter side, so the short ends become full semicircles.
                    double a = Math.Min(width, height) * 0.5;
                    context.DrawRoundedRectangle(brush, border, new Rect(0.0, 0.0, width, height), a, a);
                    break;
                case LabelShape.RoundRectangle:
                    // A fixed corner radius of 5, reduced on labels smaller than 10 so the corners
                    // still fit.
                    double b = Math.Min(5.0, Math.Min(width, height) * 0.5);
                    context.DrawRoundedRectangle(brush, border, new Rect(0.0, 0.0, width, height), b, b);
                    break;
                case LabelShape.Hexagon:
                    // The corners are cut at 45° to a depth of half the shorter side. Wide labels
                    // get points on the left and right; tall labels get points on the top and
                    // bottom.
                    double d = Math.Min(height, width) * 0.5;
                    // When width equals height, neither straight edge is added, and the outline is
                    // a diamond of four points.
                    bool flag1 = height < width;
                    bool flag2 = width < height;
                    StreamGeometry streamGeometry = new StreamGeometry();
                    using (StreamGeometryContext streamGeometryContext = streamGeometry.Open())
                    {
                        streamGeometryContext.BeginFigure(new Point(d, 0.0), true, true);
                        if (flag1)
                            streamGeometryContext.LineTo(new Point(width - d, 0.0), true, false);
                        streamGeometryContext.LineTo(new Point(width, d), true, false);
                        if (flag2)
                            streamGeometryContext.LineTo(new Point(width, height - d), true, false);
                        streamGeometryContext.LineTo(new Point(width - d, height), true, false);
                        if (flag1)
                            streamGeometryContext.LineTo(new Point(d, height), true, false);
                        streamGeometryContext.LineTo(new Point(0.0, height - d), true, false);
                        if (flag2)
                            streamGeometryContext.LineTo(new Point(0.0, d), true, false);
                        streamGeometryContext.LineTo(new Point(d, 0.0), true, false);
                    }
                    // Freezing lets WPF share the geometry without change tracking, once it is
                    // fully built.
                    streamGeometry.Freeze();
                    context.DrawGeometry(brush, border, streamGeometry);
                    break;
                default:
                    context.DrawRectangle(brush, border, new Rect(0.0, 0.0, width, height));
                    break;
            }
        }

        private void RenderWrappedText([NotNull] DrawingContext drawingContext, double x, double y, double width, double height, [NotNull] ITextWrappingStyle wrappingStyle)
        {
            // Passes the style's text settings one by one because the wrapped renderer draws text
            // itself and does not use CreateFormattedText.
            WrappedTextRenderer textRenderer = new WrappedTextRenderer(drawingContext, x, y, this._style.Typeface, this._style.TextSize, this._style.TextBrush, this._style.TextTrimming, this._style.TextAlignment, this._style.TextWrapping, this._style.NumberSubstitution, this._style.FlowDirection, this._style.Culture, this._style.TextDecorations);
            // Explicit line breaks are kept, and each line is wrapped separately within the shape.
            string[] lines = NewlineSplitRegex.Split(this.Label.Text);
            TextWrapper.WrapText<string>(textRenderer, lines, new SizeD(width, height), wrappingStyle);
        }

        private void RenderText(DrawingContext context, FormattedText text, double textHeight, VerticalAlignment vAlign, double x, double y)
        {
            if (string.IsNullOrEmpty(text.Text))
                return;
            // Zero height draws nothing. Otherwise MaxTextHeight would be set to 0, which
            // FormattedText rejects.
            if (textHeight == 0.0)
                return;
            if (this._style.TextTrimming != TextTrimming.None)
                text.MaxTextHeight = textHeight;
            switch (vAlign)
            {
                case VerticalAlignment.Center:
                case VerticalAlignment.Stretch:
                    context.DrawText(text, new Point(x, y + (textHeight - text.Height) * 0.5));
                    break;
                case VerticalAlignment.Bottom:
                    context.DrawText(text, new Point(x, y + textHeight - text.Height));
                    break;
                default:
                    context.DrawText(text, new Point(x, y));
                    break;
            }
        }

        /// <summary>
        /// Creates the formatted text that has to be rendered by the given context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="rtlText">if set to <c>true</c> [RTL text].</param>
        /// <param name="text">The text.</param>
        /// <returns>The formatted text.</returns>
        [NotNull]
        protected virtual FormattedText CreateFF([NotNull] IRenderContext context, [NotNull] Brush brush, bool rtlText, [NotNull] string text)
        {
            // Overrides may use the context, brush or direction; the default ignores them and uses
            // only the style's settings.
            return this.CreateFormattedText(text, brush);
        }

        private FormattedText CreateFormattedText(string text, Brush brush)
        {
            // A style without a culture falls back to the current thread culture.
            FormattedText formattedText = new FormattedText(text, this._style.Culture ?? CultureInfo.CurrentCulture, this._style.FlowDirection, this._style.Typeface, this._style.TextSize, brush, this._style.NumberSubstitution);
            if (this._style.TextDecorations != null)
                formattedText.SetTextDecorations(this._style.TextDecorations);
            formattedText.Trimming = this._style.TextTrimming;
            formattedText.TextAlignment = this._style.TextAlignment;
            return formattedText;
        }

        /// <summary>
        /// Snapshot of every value that affects the drawn content. Placement is excluded, because
        /// it is applied through the transform.
        /// </summary>
        private sealed class LabelInfo
        {
            private Typeface _typeface;
            private string _text;
            private Brush _textBrush;
            private SizeD _size;
            private VerticalAlignment _vAlign;
            private bool _clipText;
            private Brush _backgroundBrush;
            private Pen _backgroundPen;
            private CultureInfo _culture;
            private FlowDirection _flowDirection;
            private NumberSubstitution _numberSubstitution;
            private TextDecorationCollection _textDecorations;
            private TextAlignment _textAlignment;
            private TextTrimming _textTrimming;
            private TextWrapping _textWrapping;
            private double _textSize;
            private InsetsD _insets;
            private LabelShape _shape;
            private TextWrappingShape _textWrappingShape;

            public LabelInfo(DefaultLabelStyle style, string text, SizeD size, VerticalAlignment vAlign, bool clipText)
            {
                this.Update(text, size, style, vAlign, clipText);
            }

            private void Update(string text, SizeD size, DefaultLabelStyle style, VerticalAlignment vAlign, bool clipText)
            {
                this._text = text;
                this._size = size;
                this._typeface = style.Typeface;
                this._textBrush = style.TextBrush;
                this._vAlign = vAlign;
                this._clipText = clipText;
                this._backgroundPen = style.BackgroundPen;
                this._backgroundBrush = style.BackgroundBrush;
                this._culture = style.Culture;
                this._flowDirection = style.FlowDirection;
                this._numberSubstitution = style.NumberSubstitution;
                this._textDecorations = style.TextDecorations;
                this._textAlignment = style.TextAlignment;
                this._textTrimming = style.TextTrimming;
                this._textWrapping = style.TextWrapping;
                this._textSize = style.TextSize;
                this._insets = style.Insets;
                this._shape = style.Shape;
                this._textWrappingShape = style.TextWrappingShape;
            }

            internal bool IsChanged(DefaultLabelStyle style, string text, SizeD size, VerticalAlignment vAlign, bool clipText)
            {
                // Brushes, pens, culture, substitution and decorations are compared by reference.
                // Assigning a new but equal object still causes a full redraw, and changing an
                // object in place is not detected here.
                if (string.Equals(this._text, text)
                    && this._size.Equals(size)
                    && this._typeface.Equals(style.Typeface)
                    && ReferenceEquals(this._textBrush, style.TextBrush)
                    && ReferenceEquals(this._backgroundBrush, style.BackgroundBrush)
                    && ReferenceEquals(this._backgroundPen, style.BackgroundPen)
                    && this._clipText == clipText
                    && this._vAlign == vAlign
                    && ReferenceEquals(this._culture, style.Culture)
                    && this._flowDirection == style.FlowDirection
                    && ReferenceEquals(this._numberSubstitution, style.NumberSubstitution)
                    && ReferenceEquals(this._textDecorations, style.TextDecorations)
                    && this._textAlignment == style.TextAlignment
                    && this._textTrimming == style.TextTrimming
                    && this._textWrapping == style.TextWrapping
                    && this._textSize == style.TextSize
                    && this._insets == style.Insets
                    && this._shape == style.Shape
                    && this._textWrappingShape == style.TextWrappingShape)
                    return false;
                this.Update(text, size, style, vAlign, clipText);
                return true;
            }
        }
    }
}
