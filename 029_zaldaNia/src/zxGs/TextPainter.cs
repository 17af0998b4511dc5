/*
 * Measures and draws text line by line into a WPF DrawingContext. W07t formats from a character
 * offset with one shared TextFormatter, text source and paragraph setup, and returns how many
 * characters fit, plus the line gap, in a v34K. i07u then draws the text from that offset as one
 * FormattedText line limited to the given width, optionally with an ellipsis, and returns the y
 * for the next line. Draw positions are relative to the constructor's origin. After anything has
 * been drawn, to() no longer relaxes word ellipsis to character ellipsis.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace zxGs
{
    class I35Q : M35m<string>
    {
        private readonly DrawingContext drawingContext;

        private readonly double originX;

        private readonly double originY;

        private readonly Typeface fontTypeface;

        private readonly double fontSize;

        private readonly Brush foregroundBrush;

        private TextTrimming textTrimming;

        private readonly TextAlignment textAlignment;

        private readonly NumberSubstitution substitution;

        private readonly FlowDirection direction;

        private readonly CultureInfo textCulture;

        private readonly TextDecorationCollection decorations;

        private readonly TextFormatter formatter = TextFormatter.Create();

        private readonly E35s textSource;

        private readonly R35h paragraphProperties;

        private readonly double lineGap;

        private bool hasDrawn;

        public I35Q(DrawingContext canvas, double xoffset, double yoffset, Typeface typeface, double emSize, Brush foreground, TextTrimming trimming, TextAlignment alignment, TextWrapping textWrapping, NumberSubstitution numberSubstitution, FlowDirection flowDirection, CultureInfo culture = default(CultureInfo), TextDecorationCollection textDecorations = default(TextDecorationCollection))
        {
            drawingContext = canvas;
            originX = xoffset;
            originY = yoffset;
            fontTypeface = typeface;
            fontSize = emSize;
            // Space the font's line spacing adds beyond one em: emSize 12 with LineSpacing 1.2
            // gives 2.4.
            lineGap = emSize * (typeface.FontFamily.LineSpacing - 1.0);
            foregroundBrush = foreground;
            textCulture = culture;
            decorations = textDecorations;
            textTrimming = trimming;
            textAlignment = alignment;
            substitution = numberSubstitution;
            direction = flowDirection;
            // Run and paragraph properties are built once and reused by every FormatLine call;
            // culture falls back to CurrentUICulture here.
            P34x textRunProperties = new P34x(typeface, emSize, emSize, textDecorations, foreground, null, BaselineAlignment.Baseline, culture ?? CultureInfo.CurrentUICulture);
            textSource = new E35s(textRunProperties);
            paragraphProperties = new R35h(flowDirection, alignment, false, false, textRunProperties, textWrapping, 0.0, 0.0);
        }

        public int d07F(string text)
        {
            return text.Length;
        }

        /// <summary>
        /// Each further line adds one em plus the line gap, e.g. 12 + 2.4.
        /// </summary>
        public double X07h(string text, double height)
        {
            return height + fontSize + lineGap;
        }

        public double E07Y(string text)
        {
            return fontSize;
        }

        /// <summary>
        /// A line wider than the space, or one truncated while word ellipsis is active, reports
        /// zero characters; otherwise the formatted line's length is used. The TextLine is disposed
        /// once read.
        /// </summary>
        public L34b W07t(string text, int offset, double remainingWidth, string extra)
        {
            using (TextLine textLine = FormatLine(text, offset, remainingWidth))
            {
                if (textLine.Width > remainingWidth)
                {
                    return new v34K(text, offset, 0, lineGap);
                }
                if (textLine.IsTruncated && textTrimming == TextTrimming.WordEllipsis)
                {
                    return new v34K(text, offset, 0, lineGap);
                }
                return new v34K(text, offset, textLine.Length, lineGap);
            }
        }

        private TextLine FormatLine(string text, int offset, double remainingWidth)
        {
            // The shared text source is set to this text first, so each call formats the string it
            // was given.
            textSource.a(text);
            return formatter.FormatLine(textSource, offset, remainingWidth, paragraphProperties, null);
        }

        /// <summary>
        /// Draws from the measured start offset to the end of the string; MaxTextWidth and a
        /// MaxLineCount of 1 keep it to one line of the given width.
        /// </summary>
        public double i07u(L34b textMeasurements, double xoffset, double yoffset, double width, double height, bool createEllipsisForSurplusText)
        {
            v34K measurements = textMeasurements as v34K;
            string text = measurements.a().Substring(measurements.b());
            FormattedText formattedText = CreateFormattedText(text, createEllipsisForSurplusText);
            formattedText.MaxTextWidth = width;
            formattedText.MaxLineCount = 1;
            drawingContext.DrawText(formattedText, new Point(originX + xoffset, originY + yoffset));
            hasDrawn = true;
            // Next line's y: yoffset 0, height 12 and gap 2.4 give 14.4.
            return yoffset + height + textMeasurements.d();
        }

        private FormattedText CreateFormattedText(string text, bool createEllipsis)
        {
            // When an ellipsis is requested and trimming is on, a literal ellipsis is appended, so
            // it shows even if the rest of the text fits.
            FormattedText formattedText = new FormattedText((createEllipsis && textTrimming != TextTrimming.None ? (text + "…") : text), textCulture ?? CultureInfo.CurrentCulture, direction, fontTypeface, fontSize, foregroundBrush, substitution);
            if (decorations != null)
            {
                formattedText.SetTextDecorations(decorations);
            }
            // Without an ellipsis request trimming is off, so only the first wrapped line shows,
            // cut without a mark.
            formattedText.Trimming = ((!createEllipsis) ? TextTrimming.None : textTrimming);
            formattedText.TextAlignment = textAlignment;
            return formattedText;
        }

        /// <summary>
        /// Switches word ellipsis to character ellipsis only before anything is drawn; returns true
        /// on that switch and false afterwards, since trimming is then no longer WordEllipsis.
        /// </summary>
        public bool to()
        {
            if (!hasDrawn && textTrimming == TextTrimming.WordEllipsis)
            {
                textTrimming = TextTrimming.CharacterEllipsis;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// One line's measurement: character count and the extra height after it, which W07t sets to
    /// the line gap.
    /// </summary>
    class L34b
    {
        private readonly int length;

        private readonly double height;

        public L34b(int length, double height)
        {
            this.length = length;
            this.height = height;
        }

        public int c()
        {
            return length;
        }

        public double d()
        {
            return height;
        }
    }

    /// <summary>
    /// Also keeps the string and start offset, so i07u can draw from where W07t measured.
    /// </summary>
    class v34K : L34b
    {
        private string text;

        private int startOffset;

        public v34K(string text, int startOffset, int length, double height)
        : base(length, height)
        {
            SetText(text);
            SetStartOffset(startOffset);
        }

        public string a()
        {
            return text;
        }

        private void SetText(string value)
        {
            text = value;
        }

        public int b()
        {
            return startOffset;
        }

        private void SetStartOffset(int value)
        {
            startOffset = value;
        }
    }
}
