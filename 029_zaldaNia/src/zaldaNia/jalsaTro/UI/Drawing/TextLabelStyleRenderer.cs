namespace zaldaNia.jalsaTro.UI.Drawing
{
    using System;

    using zaldaNia.Canvas;
    using zaldaNia.Canvas.Drawing;
    using zaldaNia.Support;
    using zaldaNia.Support.Windows;

    using System.Windows;
    using System.Windows.Media;

    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Support.Extensions;
    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.UI.Model;

    /// <summary>
    ///    Renders the text of a label with drawing primitives.
    /// </summary>
    public class TextLabelStyleRenderer : AbstractLabelStyleRenderer<ITextLabelStyle>
    {
        /// <summary>
        ///    Initializes a new instance of the <see cref="TextLabelStyleRenderer" /> class.
        /// </summary>
        public TextLabelStyleRenderer()
        {
        }
        #region implements IVisualCreator

        /// <summary>
        ///    Determine the FlowDirection of the canvas.
        /// </summary>
        /// <returns>
        /// True if the canvas has a right to left FlowDirection.
        /// </returns>
        protected virtual bool IsCanvasRightToLeft([NotNull] IPaintContext ctx, DrawingContext drawingContext)
        {
            return ctx.Canvas != null && ctx.Canvas.FlowDirection == FlowDirection.RightToLeft;
        }

        /// <summary>
        ///    The vertical alignment to use for the text.
        /// </summary>
        /// <returns>
        /// This implementation returns the vertical text alignment of the style.
        /// </returns>
        protected virtual VerticalAlignment GetVerticalAlignment()
        {
            return style.VerticalTextAlignment;
        }

        /// <summary>
        ///    Determines whether or not to clip the text.
        /// </summary>
        /// <returns>
        /// This implementation returns the clip setting of the style.
        /// </returns>
        protected virtual bool ShouldClipText()
        {
            return style.ClipText;
        }

        protected override bool IsAutoFlip()
        {
            return style.AutoFlip;
        }

        /// <summary>
        ///    Gets the size for the label.
        /// </summary>
        /// <returns>
        /// The size as a <see cref="SizeD"/> structure.
        /// </returns>
        /// <remarks>
        ///    This implementation determines the preferred size of the text for the label.
        /// </remarks>
        protected override SizeD GetPreferredSize()
        {
            var brush = style.TextBrush;
            if (brush != null)
            {
                var formattedText = style.TypefaceFormat.CreateAdjustedFormattedText(style.Typeface, item.Text, brush);
                // Left alignment is forced for measuring so the reported width does not depend on
                // the style's own text alignment.
                formattedText.TextAlignment = TextAlignment.Left;
                // Each dimension is padded by half a unit and rounded away from zero, so a text
                // 40.3 wide and 13.6 high yields 41 by 14; the preferred size never sits below the
                // measured text.
                return (SizeD)new zaldaNia.Canvas.Geometry.Size(Math.Round(formattedText.Width + 0.5, MidpointRounding.AwayFromZero), Math.Round(formattedText.Height + 0.5, MidpointRounding.AwayFromZero));
            }
            // Without a text brush no text is drawn, so the preferred size collapses to zero even
            // when the label has text.
            return (SizeD)new zaldaNia.Canvas.Geometry.Size(0, 0);
        }

        /// <summary>
        ///    Creates a visual by rendering the text via drawing primitives.
        /// </summary>
        /// <param name="ctx">
        /// The context with information about the visualization.
        /// </param>
        /// <returns>
        /// A visual that displays the text
        /// </returns>
        public override Visual CreateVisual(IPaintContext ctx)
        {
            DrawingVisual visual = new DrawingVisual();
            // The render state snapshots the style, text and size used for this drawing, so
            // UpdateVisual can tell later whether the content must be redrawn.
            visual.SetData(new RenderState(style, item.Text, Layout.GetSize()));
            Render(visual, ctx);
            return visual;
        }

        private void Render(DrawingVisual visual, IPaintContext ctx)
        {
            double w = Layout.Width;
            double h = Layout.Height;
            using (DrawingContext dc = visual.RenderOpen())
            {

                Render(ctx, dc, w, h);
            }
            // The transform is set after the drawing is closed and maps the label-local rectangle
            // (0,0,w,h) onto the anchor and up vector of the layout.
            Matrix matrix = CreateLabelTransform(layout, IsAutoFlip());
            visual.Transform = new MatrixTransform(matrix);
        }

        /// <summary>
        /// Updates a visual previously created by <see cref="CreateVisual"/>
        /// to display the text contents of the label.
        /// </summary>
        /// <param name="ctx">
        /// The context with information about the visualization.
        /// </param>
        /// <param name="oldVisual">
        /// A visual previously created by <see cref="CreateVisual"/>
        /// to be updated. If the <paramref name="oldVisual"/> parameter is not a <see cref="DrawingVisual"/>,
        /// the result of a call to <see cref="CreateVisual"/> is returned instead.
        /// </param>
        /// <returns>
        /// A visual that displays the text.
        /// The returned visual can be the same visual instance passed in the <paramref name="oldVisual"/>
        /// parameter, if the visual could be updated without creating a new visual.
        /// </returns>
        public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
        {
            DrawingVisual visual = oldVisual as DrawingVisual;
            if (visual != null)
            {
                RenderState renderState = visual.GetData<RenderState>();
                // A missing state is treated as changed. RefreshIfChanged also overwrites the
                // stored snapshot when it returns true, so the same change is not reported twice.
                if (renderState == null || renderState.RefreshIfChanged(Style, item.Text, Layout.GetSize()))
                {
                    Render(visual, ctx);
                }
                else
                {
                    ((MatrixTransform)visual.Transform).Matrix = CreateLabelTransform(layout,IsAutoFlip());
                }
                return visual;
            }
            return CreateVisual(ctx);
        }

        internal static Matrix CreateLabelTransform(zaldaNia.Canvas.Geometry.IOrientedAnchor rectangle, bool autoFlip)
        {
            // An up vector pointing straight up (UpY == -1) needs no rotation, so only a
            // translation is used that moves the top-left corner to AnchorY minus Height.
            if (rectangle.UpY == -1)
            {
                return new Matrix(1, 0, 0, 1, rectangle.AnchorX, rectangle.AnchorY - rectangle.Height);
            }

            Matrix matrix;
            // The general case rotates by the up vector; with auto flip on, labels whose up vector
            // points downward (UpY > 0) take the other branch so the text is not shown upside
            // down.
            if (!autoFlip || rectangle.UpY <= 0)
            {
                // The offset (UpX*Height, UpY*Height) moves the origin from the anchor, which sits
                // at the bottom-left of the label, to its top-left corner along the up vector.
                matrix = new Matrix(-rectangle.UpY, rectangle.UpX, -rectangle.UpX, -rectangle.UpY,
                                    rectangle.UpX*rectangle.Height, rectangle.UpY*rectangle.Height);
                matrix.Translate(rectangle.AnchorX, rectangle.AnchorY);
            }
            else
            {
                matrix = new Matrix(-rectangle.UpY, rectangle.UpX, -rectangle.UpX, -rectangle.UpY, 0, 0);
                matrix.Translate(rectangle.AnchorX, rectangle.AnchorY);
                // Scaling by -1,-1 around (Width/2, 0) turns the text half a turn, so an
                // upside-down label reads upright while keeping its place on the layout.
                matrix.ScaleAtPrepend(-1, -1, rectangle.Width * 0.5, 0);
            }
            return matrix;
        }
        #endregion

        #region Rendering

        /// <summary>
        /// Negative widths or heights draw nothing at all, not even the background; zero sizes
        /// still draw the background.
        /// </summary>
        private void Render(IPaintContext ctx, DrawingContext drawingContext, double w, double h)
        {
            if (w < 0)
            {
                return;
            }
            if (h < 0)
            {
                return;
            }
            if (style.BackgroundPen != null || style.BackgroundBrush != null)
            {
                drawingContext.DrawRectangle(style.BackgroundBrush, style.BackgroundPen, new Rect(0, 0, w, h));
            }

            VerticalAlignment vertAlignment = GetVerticalAlignment();
            Brush brush = style.TextBrush;
            // The background is drawn before this check, so a label without a text brush can still
            // show a filled or outlined rectangle.
            if (brush == null)
            {
                return;
            }
            var isTextMirrored = IsCanvasRightToLeft(ctx, drawingContext);
            if (isTextMirrored)
            {
                // For right-to-left canvases the text is mirrored within the label by x' = w - x;
                // this transform must be popped after drawing, which the code does at the end.
                drawingContext.PushTransform(new MatrixTransform(-1, 0, 0, 1, w, 0));
            }
            var formattedText = CreateFormattedText(ctx, brush, isTextMirrored);
            if (ShouldClipText())
            {
                // render text with clipping
                if (w > 0)
                {
                    formattedText.MaxTextWidth = w;
                    if (h > 0)
                    {
                        formattedText.MaxTextHeight = h;

                        switch (vertAlignment)
                        {
                            case VerticalAlignment.Top:
                                drawingContext.DrawText(formattedText, new Point(0, 0));
                                break;
                            case VerticalAlignment.Center:
                            // Stretch is treated the same as Center, since the text has no height
                            // of its own to stretch.
                            case VerticalAlignment.Stretch:
                                {
                                    drawingContext.DrawText(formattedText,
                                                            new Point(0, (h - formattedText.Height)*0.5));
                                    break;
                                }
                            case VerticalAlignment.Bottom:
                                drawingContext.DrawText(formattedText, new Point(0, h - formattedText.Height));
                                break;
                        }
                    }
                }
            }
            else
            {
                // render text without clipping
                double x;
                // Without a maximum width the formatted text aligns around its origin, so the
                // origin is moved to the right edge or the middle to match the text alignment.
                switch (formattedText.TextAlignment)
                {
                    case TextAlignment.Right:
                        x = w;
                        break;
                    case TextAlignment.Center:
                        x = 0.5*w;
                        break;
                    case TextAlignment.Left:
                    case TextAlignment.Justify:
                    default:
                        x = 0;
                        break;
                }
                switch (vertAlignment)
                {
                    case VerticalAlignment.Top:
                        drawingContext.DrawText(formattedText, new Point(x, 0));
                        break;
                    case VerticalAlignment.Center:
                    case VerticalAlignment.Stretch:
                        {
                            drawingContext.DrawText(formattedText, new Point(x, (h - formattedText.Height)*0.5));
                            break;
                        }
                    case VerticalAlignment.Bottom:
                        drawingContext.DrawText(formattedText, new Point(x, h - formattedText.Height));
                        break;
                }
            }

            if (isTextMirrored)
            {
                drawingContext.Pop();
            }
        }
        #endregion

        /// <summary>
        /// Creates the <see cref="FormattedText"/> instance to be used for rendering.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="isTextMirrored">Determines whether or not the text is mirrored.</param>
        /// <returns>The <see cref="FormattedText"/> instance to be used for rendering.</returns>
        [NotNull]
        protected virtual FormattedText CreateFormattedText([NotNull] IPaintContext context, [NotNull] Brush brush, bool isTextMirrored)
        {
            return style.TypefaceFormat.CreateAdjustedFormattedText(style.Typeface, item.Text, brush);
        }

        private sealed class RenderState
        {
            private Typeface typeface;
            private TypefaceFormat typefaceFormat;
            private string text;
            private Brush textBrush;
            private SizeD size;
            private VerticalAlignment verticalAlignment;
            private bool isClip;
            private Brush backgroundBrush;
            private Pen backgroundPen;

            public RenderState(ITextLabelStyle style, string text, SizeD size)
            {
                Initialize(text, size, style);
            }

            private void Initialize(string newText, SizeD newSize, ITextLabelStyle style)
            {
                text = newText;
                size = newSize;
                typeface = style.Typeface;
                // The typeface format is cloned so later edits to the style's format object count
                // as changes instead of also changing the stored snapshot.
                typefaceFormat = (TypefaceFormat)style.TypefaceFormat.Clone();
                textBrush = style.TextBrush;
                verticalAlignment = style.VerticalTextAlignment;
                isClip = style.ClipText;
                backgroundPen = style.BackgroundPen;
                backgroundBrush = style.BackgroundBrush;
            }

            internal bool RefreshIfChanged(ITextLabelStyle style, string newText, SizeD newSize)
            {
                // Brushes and pens are compared by reference, so changing a property of the same
                // brush instance does not cause a redraw.
                if (text.Equals(newText) && size.Equals(newSize) &&
                    typeface.Equals(style.Typeface) &&
                    typefaceFormat.Equals(style.TypefaceFormat) &&
                    textBrush == style.TextBrush &&
                    verticalAlignment == style.VerticalTextAlignment &&
                    isClip == style.ClipText &&
                    backgroundPen == style.BackgroundPen &&
                    backgroundBrush == style.BackgroundBrush)
                {
                    return false;
                }
                Initialize(newText, newSize, style);
                return true;
            }
        }
    }


}
