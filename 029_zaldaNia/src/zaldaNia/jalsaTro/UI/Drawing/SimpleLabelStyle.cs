using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Simple implementation to display a formatted text string using the <see cref="TypefaceFormat"/> and the
  /// <see cref="VerticalTextAlignment"/> properties.
  /// Additionally, if <see cref="ClipText"/> is true the text is clipped to fit the bounds.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class SimpleLabelStyle : ITextLabelStyle
  {
    /// <summary>
    /// Set once in the constructor. Install casts it to AbstractStyleRenderer, so any other
    /// renderer type throws InvalidCastException there.
    /// </summary>
    private readonly  ILabelStyleRenderer renderer;

    /// <summary>
    /// Gets the render object for this style instance.
    /// <para>
    /// This method is mainly used to be able to write a matching <see cref="ILabelStyleRenderer"/> that
    /// does not need to inherit from <see cref="SimpleLabelStyle"/> to work.
    /// </para>
    /// </summary>
    public ILabelStyleRenderer Renderer
    {
      get { return renderer; }
    }

    /// <summary>
    /// Gets or sets the <see cref="System.Windows.Media.Typeface"/> that is used to style the text in this label.
    /// </summary>
    [TypeConverter(typeof(TypefaceConverter))]
    public Typeface Typeface
    {
      get { return typeface; }
      set
      {
        // Null is rejected here, but the constructors assign the field directly and bypass this
        // check.
        if (value == null)
        {
          throw new ArgumentException("value cannot be null!", "value");
        }
        typeface = value;
      }
    }


    private Typeface typeface;

    private bool autoFlip = true;
    /// <summary>
    /// Gets or sets whether the text should be auto-flipped so that it does not read upside-down.
    /// </summary>
    [DefaultValue(true)]
    public bool AutoFlip
    {
      get { return autoFlip; }
      set { autoFlip = value; }
    }

    /// <summary>
    /// Each instance gets its own format. The field initializer runs before the constructor body,
    /// which then writes the font size into it.
    /// </summary>
    private TypefaceFormat typefaceFormat = new TypefaceFormat();

    /// <summary>
    /// Gets or sets the vertical alignment of the text inside the label bounds.
    /// </summary>
    [DefaultValue(VerticalAlignment.Top)]
    public VerticalAlignment VerticalTextAlignment
    {
      get { return verticalAlignment; }
      set { verticalAlignment = value; }
    }

    private Brush textBrush;

    /// <summary>
    /// The <see cref="System.Windows.Media.Brush"/> used to render the text to which this label's style applies.
    /// </summary>
    [NotNull]
    [DefaultValue(typeof(Brush), "Black")]
    public Brush TextBrush
    {
      get { return textBrush; }
      set {
        // As with Typeface, the constructors store fontBrush without this null check.
        if (value == null)
        {
          throw new ArgumentException("value cannot be null!", "value");
        }
        textBrush = value;
      }
    }

    /// <summary>
    /// Gets the settings how to style the displayed text.
    /// </summary>
    [NotNull]
    public TypefaceFormat TypefaceFormat
    {
      get { return typefaceFormat; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        typefaceFormat = value;
      }
    }

    private bool clipText = true;

    /// <summary>
    /// Whether to clip the text to the label's bounds.
    /// </summary>
    [DefaultValue(true)]
    public bool ClipText
    {
      get { return clipText; }
      set { clipText = value; }
    }

    /// <summary>
    /// Left unset, so the vertical alignment starts at Top, the first VerticalAlignment value. This
    /// matches its DefaultValue.
    /// </summary>
    private VerticalAlignment verticalAlignment;

    /// <summary>
    /// Null is the default and is accepted by the setter.
    /// </summary>
    private Brush backgroundBrush;

    /// <summary>
    /// The <see cref="System.Windows.Media.Brush"/> that is used to draw the label's background.
    /// </summary>
    [DefaultValue(null)]
    public Brush BackgroundBrush
    {
      get { return backgroundBrush; }
      set { backgroundBrush = value; }
    }

    /// <summary>
    /// Null is the default and is accepted by the setter.
    /// </summary>
    private Pen backgroundPen;

    /// <summary>
    /// The <see cref="System.Windows.Media.Pen"/> that is used to draw the label's background.
    /// </summary>
    [DefaultValue(null)]
    public Pen BackgroundPen
    {
      get { return backgroundPen; }
      set { backgroundPen = value; }
    }

    internal static readonly Typeface defaultFont;
    /// <summary>
    /// Creates one Arial Typeface that is used by every constructor without a font argument. A
    /// Typeface cannot be changed after creation, so labels sharing it cannot affect each other.
    /// </summary>
    static SimpleLabelStyle()
    {
      defaultFont = new Typeface("Arial");
    }
    /// <summary>
    /// Creates an instance with a default font and a black font color.
    /// </summary>
    public SimpleLabelStyle()
      : this(new TextLabelStyleRenderer(), defaultFont, Brushes.Black)
    {
    }

    /// <summary>
    /// Creates an instance with the specified font and a black font color.
    /// </summary>
    /// <param name="font">The label's font.</param>
    public SimpleLabelStyle([NotNull] Typeface font)
      : this(new TextLabelStyleRenderer(), font, Brushes.Black)
    {
    }

    /// <summary>
    /// Creates an instance with a default font of the specified size and a black font color.
    /// </summary>
    /// <param name="font">The label's font.</param>
    /// <param name="size">The size of the font in points.</param>
    public SimpleLabelStyle([NotNull] Typeface font, double size)
      : this(new TextLabelStyleRenderer(), font, size, Brushes.Black)
    {
    }

		/// <summary>
		/// Creates an instance with the specified font and font color.
		/// </summary>
    /// <param name="font">The label's font.</param>
		/// <param name="brush">The color of the label's text.</param>
    public SimpleLabelStyle([NotNull] Typeface font, Brush brush)
      : this(new TextLabelStyleRenderer(), font, 12d, brush)
    {
    }

		/// <summary>
		/// Creates an instance with the specified font and font color.
		/// </summary>
		/// <param name="font">The label's font.</param>
		/// <param name="size">The size of the font in points.</param>
		/// <param name="brush">The color of the label's text.</param>
    public SimpleLabelStyle([NotNull] Typeface font, double size, Brush brush)
      : this(new TextLabelStyleRenderer(), font, size, brush)
    {
    }

    /// <summary>
    /// Creates an instance with the specified font and font color.
    /// </summary>
    /// <param name="renderer">Where to look up how to draw which label/s.</param>
    /// <param name="font">The label's font.</param>
    /// <param name="fontBrush">The color of the label's text.</param>
    public SimpleLabelStyle(ILabelStyleRenderer renderer, Typeface font, Brush fontBrush)
      : this(renderer, font, 12d, fontBrush)
    {
    }

    /// <summary>
    /// Creates an instance with the specified font and font color.
    /// </summary>
    /// <param name="renderer">Where to look up how to draw which label/s.</param>
    /// <param name="font">The label's font.</param>
    /// <param name="size">The size of the font in points.</param>
    /// <param name="fontBrush">The color of the label's text.</param>
    public SimpleLabelStyle(ILabelStyleRenderer renderer, Typeface font, double size, Brush fontBrush)
    {
      // All constructors chain here. When no size is given, 12 points is passed in.
      this.renderer = renderer;
      typeface = font;
      textBrush = fontBrush;
      // This writes into the TypefaceFormat created by the field initializer, not into a shared
      // one.
      typefaceFormat.Size = size;
    }

    /// <summary>
    /// Installs the visual elements for the given label using the given context.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="item"></param>
    public virtual void Install(ICanvasInstallContext context, zaldaNia.jalsaTro.UI.Model.ILabel item)
    {
      ((AbstractStyleRenderer<ILabel, ILabelStyle, ITextLabelStyle>) renderer).Install(context, item);
    }

    /// <summary>
    /// Called to create a copy of this instance.
    /// </summary>
    /// <returns></returns>
    public virtual object Clone()
    {
      // This is a shallow copy, so the clone shares its TypefaceFormat with the original. Changing
      // TextAlignment or Size on the clone's format changes both. To separate them, assign a new
      // TypefaceFormat to the clone.
      return MemberwiseClone();
    }
  }
}
