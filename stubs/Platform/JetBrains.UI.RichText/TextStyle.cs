// Stand-in for the platform's style of a rich text: its font style and colour.
namespace JetBrains.UI.RichText
{
  public class TextStyle
  {
    public TextStyle(JetFontStyles fontStyle)
    {
      FontStyle = fontStyle;
    }

    public TextStyle(System.Drawing.FontStyle fontStyle) : this((JetFontStyles) (fontStyle & (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic)))
    {
    }

    public TextStyle(System.Drawing.FontStyle fontStyle, System.Drawing.Color foregroundColor) : this(fontStyle)
    {
      ForegroundColor = foregroundColor;
    }

    public JetFontStyles FontStyle { get; }

    /// <summary>The text's colour; empty for the colour of the control.</summary>
    public System.Drawing.Color ForegroundColor { get; }
  }
}
