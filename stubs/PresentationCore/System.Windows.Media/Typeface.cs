// Stand-in for WPF's typeface (PresentationCore; test-only WPF under Mono): the font family that a label's text is set
// in, by name, style, weight and stretch; no font is loaded here.
namespace System.Windows.Media
{
  public class Typeface
  {
    public Typeface(string typefaceName)
    {
      FontFamily = new FontFamily(typefaceName);
      Style = FontStyles.Normal;
      Weight = FontWeights.Normal;
      Stretch = FontStretches.Normal;
    }

    public Typeface(FontFamily fontFamily, FontStyle style, FontWeight weight, FontStretch stretch)
    {
      FontFamily = fontFamily;
      Style = style;
      Weight = weight;
      Stretch = stretch;
    }

    public FontFamily FontFamily { get; }

    public FontStyle Style { get; }

    public FontWeight Weight { get; }

    public FontStretch Stretch { get; }
  }
}
