// Stand-in for the platform's effect of a highlighting: its kind and colour.
using System.Drawing;

namespace JetBrains.TextControl.DocumentMarkup
{
  public class HighlighterEffect
  {
    public HighlighterEffect(EffectType type, Color color)
    {
      Type = type;
      Color = color;
    }

    public EffectType Type { get; }

    public Color Color { get; }
  }
}
