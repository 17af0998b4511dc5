using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// The size and alignment a text label's text is set in; with a typeface, a text and a brush it
  /// makes the <see cref="FormattedText"/> that the label renderers measure and draw.
  /// </summary>
  public class TypefaceFormat : ICloneable
  {
    private double size = 12;
    private TextAlignment textAlignment = TextAlignment.Left;

    /// <summary>The size of the text, 12 unless set.</summary>
    public double Size
    {
      get { return size; }
      set { size = value; }
    }

    /// <summary>How the lines of the text are aligned, left unless set.</summary>
    public TextAlignment TextAlignment
    {
      get { return textAlignment; }
      set { textAlignment = value; }
    }

    /// <summary>
    /// Creates the formatted text of <paramref name="text"/> in <paramref name="typeface"/>, with this
    /// format's size and alignment applied.
    /// </summary>
    public FormattedText CreateAdjustedFormattedText(Typeface typeface, string text, Brush brush)
    {
      FormattedText formattedText = new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture,
          FlowDirection.LeftToRight, typeface, size, brush);
      formattedText.TextAlignment = textAlignment;
      return formattedText;
    }

    /// <inheritdoc />
    public object Clone()
    {
      return MemberwiseClone();
    }

    /// <summary>Two formats are equal when their size and alignment are.</summary>
    public override bool Equals(object obj)
    {
      TypefaceFormat other = obj as TypefaceFormat;
      return other != null && other.size.Equals(size) && other.textAlignment == textAlignment;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      return size.GetHashCode() * 31 + (int) textAlignment;
    }
  }
}
