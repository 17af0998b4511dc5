using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using zaldaNia.Core;
using zaldaNia.Geometry;

namespace zaldaNia.Graph.Styles
{
    /// <summary>
    /// Provides a flexible implementation of an <see cref="ILabelStyle"/> that 
    /// renders the node label as text with a surrounding line and a fill.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class DefaultLabelStyle : ILabelStyle, ICloneable
    {
        readonly LabelStyleRenderer renderer;

        /// <summary>
        /// One typeface object is shared by all styles that keep the default.
        /// </summary>
        internal static readonly Typeface DefaultTypeface = new Typeface("Arial");

        /// <summary>
        /// Initializes a new instance of this class using a standard rendering algorithm.
        /// </summary>
        public DefaultLabelStyle() : this((LabelStyleRenderer)new DefaultLabelStyleRenderer()) { }

        /// <summary>
        /// Initializes a new instance of this class using the given algorithm to render label instances.
        /// </summary>
        /// <remarks>
        /// Note that the given renderer must not be shared with different styles.
        /// </remarks>
        public DefaultLabelStyle([NotNull] LabelStyleRenderer renderer)
        {
            if (renderer == null)
            {
                throw new System.ArgumentNullException("renderer");
            }
            this.renderer = renderer;
            // Set in the constructor so it matches the declared default value.
            TextWrappingShape = TextWrappingShape.Rectangle;
        }

        private Typeface typeface = DefaultTypeface;

        /// <summary>
        /// Gets or sets the brush used to fill the background of the label.
        /// </summary>
        /// <value>The background brush.</value>
        [SharableObject]
        [DefaultValue(null)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public Brush BackgroundBrush { get; set; }

        private Brush textBrush = Brushes.Black;

        /// <summary>
        /// Gets or sets the vertical alignment of the text.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(VerticalAlignment.Top)]
        public VerticalAlignment VerticalTextAlignment { get;set; }
        /// <summary>
        /// Gets or sets the <see cref="TextDecoration"/>s applied to the label text.
        /// </summary>
        /// <value>The text decorations.</value>
        [SharableObject]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(null)]
        public TextDecorationCollection TextDecorations { get; set; }

        /// <summary>
        /// Specifies how to align a text horizontally.
        /// </summary>
        /// <value>The text alignment.</value>
        /// <seealso cref="TextAlignment"/>
        [DefaultValue(TextAlignment.Left)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public TextAlignment TextAlignment { get; set; }

        /// <summary>
        ///  Gets or sets the <see cref="TextTrimming"/> options as required for text crossing the edge of a containing block.
        /// </summary>
        /// <value>The text trimming.</value>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(TextTrimming.WordEllipsis)]
        public TextTrimming TextTrimming { get; set; } = TextTrimming.WordEllipsis;

        /// <summary>
        /// Gets or sets the <see cref="TextWrapping"/> property.
        /// </summary>
        /// <value>The text wrapping.</value>
        [DefaultValue(TextWrapping.Wrap)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]

        public TextWrapping TextWrapping { get; set; } = TextWrapping.Wrap;

        /// <summary>
        /// Gets or sets the <see cref="CultureInfo"/> used to display the label text.
        /// </summary>
        [SharableObject]
        [DefaultValue(null)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// Gets or sets the flow direction of the text and other user interface elements.
        /// </summary>
        [DefaultValue(FlowDirection.LeftToRight)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public FlowDirection FlowDirection { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="NumberSubstitution"/> property.
        /// </summary>
        /// <value>The number substitution.</value>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [SharableObject]
        [DefaultValue(null)]
        public NumberSubstitution NumberSubstitution { get; set; }

        /// <summary>
        /// Gets or sets whether the text is clipped.
        /// </summary>
        /// <value>The clip text setting.</value>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(true)]
        public bool ClipText
        {
            get { return clipText; }
            set { clipText = value; }
        }

        /// <summary>
        /// Gets or sets the pen used to draw the border of the label.
        /// </summary>
        /// <value>The background pen.</value>
        [DefaultValue(null)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [SharableObject]
        public Pen BackgroundPen { get; set; }

        /// <summary>
        /// Gets or sets the shape of the label.
        /// </summary>
        /// <value>The shape.</value>
        [DefaultValue(LabelShape.Rectangle)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [NotNull]
        public LabelShape Shape { get; set; }
        /// <summary>
        /// Gets or sets the shape that is used to calculate text wrapping.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(TextWrappingShape.Rectangle)]
        public TextWrappingShape TextWrappingShape { get; set; }

        /// <summary>
        /// Gets or sets an additional padding applied to the text wrapping shape.
        /// </summary>
        [DefaultValue(0.0d)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public double TextWrappingPadding { get; set; }

        /// <summary>
        /// Gets the renderer that implements the painting for this label style.
        /// </summary>
        public LabelStyleRenderer Renderer
        {
            get { return renderer; }
        }

        /// <summary>
        /// Gets or sets the typeface to be used for rendering the label text.
        /// </summary>
        /// <value>The typeface.</value>
        /// <exception cref="ArgumentException">if the value to set is <see langword="null"/>.</exception>
        [NotNull]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [ValueSerializer(typeof(TypefaceValueSerializer))]
        public Typeface Typeface
        {
            get { return typeface; }
            set
            {
                // Typeface and text brush refuse null because text cannot be drawn without them;
                // the background brush and pen may be null.
                if (value == null)
                {
                    throw new ArgumentException("value cannot be null!", "value");
                }
                typeface = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to flip the label if it will be mirrored.
        /// </summary>
        /// <remarks>
        /// If this property is set to <see langword="true"/> (the default) the rendering algorithm
        /// will flip the label instead of making the text upside down.
        /// </remarks>
        [DefaultValue(true)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool AutoFlip
        {
            get { return autoFlip; }
            set { autoFlip = value; }
        }

        /// <summary>
        /// Gets or sets the brush to be used for rendering the label text.
        /// </summary>
        /// <value>The text brush.</value>
        /// <exception cref="ArgumentException">if the value to set is <see langword="null"/></exception>
        [DefaultValue(typeof(Brush), "Black")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [NotNull]
        public Brush TextBrush
        {
            get { return textBrush; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("value cannot be null!", "value");
                }
                textBrush = value;
            }
        }

        /// <summary>
        /// Gets or sets the font size (height) of the text.
        /// </summary>
        /// <value>The size of an em.</value>
        [DefaultValue(12d)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public double TextSize
        {
            get { return textSize; }
            set { textSize = value; }
        }

        /// <summary>
        /// Gets or sets the insets of the label content.
        /// </summary>
        /// <value>The insets.</value>
        [DefaultValue(typeof(InsetsD), "Empty")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public InsetsD Insets
        {
            get { return insets; }
            set { insets = value; }
        }

        /// <summary>
        /// Gets or sets the minimum size allowed for the label.
        /// </summary>
        /// <value>The minimum preferred size.</value>
        [DefaultValue(typeof(SizeD), "Zero")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public SizeD MinimumSize
        {
            get { return minimumSize; }
            set { minimumSize = value; }
        }

        /// <summary>
        /// Gets or sets the maximum size allowed for the label.
        /// </summary>
        /// <value>The maximum preferred size.</value>
        [DefaultValue(typeof(SizeD), "Infinite")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public SizeD MaximumSize
        {
            get { return maximumSize; }
            set { maximumSize = value; }
        }

        /// <summary>
        /// Gets or sets an absolute offset added to the preferred size of labels.
        /// </summary>
        /// <value>An absolute offset added to the preferred size of labels.</value>
        [DefaultValue(0.0d)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static double EnlargementAbsolute
        {
            // Static, so a change here affects the preferred size of every label of every style,
            // not just this instance.
            get { return enlargementAbsolute; }
            set { enlargementAbsolute = value; }
        }

        /// <summary>
        /// Gets or sets a relative scaling factor applied to the preferred size of labels.
        /// </summary>
        /// <value>A relative scaling factor applied to the preferred size of labels.</value>
        [DefaultValue(1.0d)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static double EnlargementRelative 
        {
            get { return enlargementRelative; }
            set { enlargementRelative = value; }
        }

        /// <summary>
        /// Creates an independent copy of this instance.
        /// </summary>
        /// <returns>An independent copy of this instance.</returns>
        public virtual object Clone()
        {
            // A shallow copy: the clone shares the renderer, brushes, pens, typeface and text
            // decorations with this style.
            return MemberwiseClone();
        }

        private bool autoFlip = true;
        private InsetsD insets = InsetsD.EMPTY;
        private SizeD minimumSize = SizeD.Zero;
        private SizeD maximumSize = SizeD.Infinite;
        private bool clipText = true;
        private static double enlargementAbsolute = 0.0d;
        private static double enlargementRelative = 1.0d;
        private double textSize = 12.0d;
    }
}
