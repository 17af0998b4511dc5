// Stand-in for the platform's style of a rich text: its font style and colour.
namespace JetBrains.UI.RichText
{
  public class TextStyle
  {
    /// <summary>The plain style: no font style, effect or colour of its own.</summary>
    public TextStyle()
    {
    }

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

    /// <summary>The style of the font style and the text's colour.</summary>
    public TextStyle(JetFontStyles fontStyle, System.Drawing.Color foregroundColor) : this(fontStyle)
    {
      ForegroundColor = foregroundColor;
    }

    /// <summary>The style of the font style and the text's colour.</summary>
    public TextStyle(JetFontStyles fontStyle, JetBrains.Util.Media.JetRgbaColor foregroundColor) : this(fontStyle, foregroundColor.ToColor())
    {
    }

    /// <summary>The style of the text's effect and colour.</summary>
    public TextStyle(EffectStyle effect, JetBrains.Util.Media.JetRgbaColor foregroundColor) : this(effect == EffectStyle.Italic ? JetFontStyles.Italic : JetFontStyles.Regular)
    {
      Effect = effect;
      ForegroundColor = foregroundColor.ToColor();
    }

    /// <summary>The style of the font style, colours of the text and its background, and the effect in its colour; the
    /// tooltip is kept only.</summary>
    public TextStyle(JetFontStyles fontStyle, JetBrains.Util.Media.JetRgbaColor foregroundColor, JetBrains.Util.Media.JetRgbaColor backgroundColor,
      EffectStyle effect, JetBrains.Util.Media.JetRgbaColor effectColor, string toolTip) : this(fontStyle)
    {
      ForegroundColor = foregroundColor.ToColor();
      BackgroundColor = backgroundColor.ToColor();
      Effect = effect;
      EffectColor = effectColor.ToColor();
    }

    /// <summary>The style of the font style and the colours of the text and of its background.</summary>
    public TextStyle(JetFontStyles fontStyle, System.Drawing.Color foregroundColor, System.Drawing.Color backgroundColor) : this(fontStyle)
    {
      ForegroundColor = foregroundColor;
      BackgroundColor = backgroundColor;
    }

    /// <summary>The text's background; empty for the control's.</summary>
    public System.Drawing.Color BackgroundColor { get; set; }

    /// <summary>The colour of the effect.</summary>
    public System.Drawing.Color EffectColor { get; set; }

    /// <summary>The style of no font style and no colour of its own.</summary>
    public static readonly TextStyle Default = new TextStyle(JetFontStyles.Regular);

    public static TextStyle FromForeColor(JetBrains.Util.Media.JetRgbaColor color) => new TextStyle(EffectStyle.None, color);

    public static TextStyle FromForeColor(System.Drawing.Color color) => new TextStyle(System.Drawing.FontStyle.Regular, color);

    /// <summary>The effects drawn on a text.</summary>
    public enum EffectStyle
    {
      None,
      Italic,
      Underline,
      Strikeout,
      Strikethrough = Strikeout,
      Underscore,
      Dotted
    }

    public EffectStyle Effect { get; set; }

    public JetFontStyles FontStyle { get; set; }

    /// <summary>The text's colour; empty for the colour of the control.</summary>
    public System.Drawing.Color ForegroundColor { get; set; }
  }
}
