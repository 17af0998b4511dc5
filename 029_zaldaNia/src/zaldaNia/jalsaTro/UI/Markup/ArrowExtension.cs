namespace zaldaNia.jalsaTro.UI.Markup
{
    #region Using directives

    using System;
    using System.ComponentModel;
    using System.Windows.Media;
    using System.Windows.Markup;
    using zaldaNia.Canvas.Drawing;
    using zaldaNia.jalsaTro.UI.Drawing;
    using ArrowType = zaldaNia.jalsaTro.UI.Drawing.ArrowType;

    #endregion

    /// <summary>
    /// A <c>MarkupExtension</c> that creates <see cref="DefaultArrow"/> instances from the values of its properties.
    /// </summary>
    [MarkupExtensionReturnType(typeof(DefaultArrow))]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
    public class ArrowExtension : MarkupExtension
    {
        /// <summary>
        /// These defaults apply only when the parameterless or type-only constructor is used. The
        /// full constructor takes its values exactly as given.
        /// </summary>
        private Pen pen = Pens.Black;
        private Brush brush = Brushes.Black;
        private ArrowType type;
        private double scale = 1.0d;
        private double cropLength = 0.0d;

        /// <summary>
        /// Creates a new instance with the arrow type <see cref="ArrowType.None"/>.
        /// </summary>
        public ArrowExtension()
            : this(ArrowType.None)
        {
        }

        /// <summary>
        /// Creates a new instance for the given arrow type.
        /// </summary>
        /// <param name="type">The type of the arrow to create.
        /// </param>
        public ArrowExtension(ArrowType type)
        {
            this.type = type;
        }

        /// <summary>
        /// Creates a new instance with given properties. 
        /// </summary>
        public ArrowExtension(ArrowType type, Pen pen, Brush brush, double scale, double cropLength)
        {
            this.type = type;
            this.pen = pen;
            this.brush = brush;
            this.scale = scale;
            this.cropLength = cropLength;
        }

        /// <summary>
        /// Creates the arrow that is described by the properties of this instance.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Note the argument order: the crop length comes before the scale.
            return DefaultArrow.Create(Type, Pen, Brush, CropLength, Scale);
        }

        /// <summary>
        /// Gets or sets the pen of the created arrow.
        /// </summary>
        [DefaultValue(typeof (Pens), "Black")]
        public Pen Pen
        {
            get { return pen; }
            set { pen = value; }
        }

        /// <summary>
        /// Gets or sets the brush of the created arrow.
        /// </summary>
        [DefaultValue(typeof(Brush), "Black")]
        public Brush Brush
        {
            get { return brush; }
            set { brush = value; }
        }

        /// <summary>
        /// Gets or sets the crop length of the created arrow.
        /// </summary>
        [DefaultValue(0.0d)]
        public double CropLength
        {
            get { return cropLength; }
            set { cropLength = value; }
        }

        /// <summary>
        /// Gets or sets the scale of the created arrow.
        /// </summary>
        [DefaultValue(1.0d)]
        public double Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>
        /// Gets or sets the type of the created arrow.
        /// </summary>
        public ArrowType Type
        {
            get { return type; }
            set { type = value; }
        }
    }
}
