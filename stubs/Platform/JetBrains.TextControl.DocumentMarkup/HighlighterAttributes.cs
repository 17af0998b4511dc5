// Stand-in for the platform's attributes of a highlighting: the text's colours in the light and the dark theme, its
// font style (System.Drawing's flags) and its effect.
using System.Drawing;

namespace JetBrains.TextControl.DocumentMarkup
{
  public class HighlighterAttributes
  {
    public HighlighterAttributes(Color color, Color backgroundColor, Color darkColor, Color darkBackgroundColor, int fontStyle,
      HighlighterEffect effect)
    {
      Color = color;
      BackgroundColor = backgroundColor;
      DarkColor = darkColor;
      DarkBackgroundColor = darkBackgroundColor;
      FontStyle = fontStyle;
      Effect = effect;
    }

    public Color Color { get; }

    public Color BackgroundColor { get; }

    public Color DarkColor { get; }

    public Color DarkBackgroundColor { get; }

    public int FontStyle { get; }

    public HighlighterEffect Effect { get; }
  }
}
