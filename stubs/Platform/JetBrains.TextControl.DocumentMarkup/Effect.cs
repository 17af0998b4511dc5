// Stand-in for the platform's effect of a highlighter drawn under its text (an underline, a wave...): its colour and
// thickness.
using JetBrains.Util.Media;

namespace JetBrains.TextControl.DocumentMarkup
{
  public class Effect
  {
    public Effect(JetRgbaColor color, double thickness)
    {
      Color = color;
      Thickness = thickness;
    }

    public JetRgbaColor Color { get; }

    public double Thickness { get; }
  }
}
