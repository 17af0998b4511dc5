// Stand-in for WPF's colour (PresentationCore): its alpha, red, green and blue.
namespace System.Windows.Media
{
  public struct Color
  {
    public byte A { get; set; }
    public byte R { get; set; }
    public byte G { get; set; }
    public byte B { get; set; }

    public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color {A = a, R = r, G = g, B = b};

    /// <summary>The opaque colour.</summary>
    public static Color FromRgb(byte r, byte g, byte b) => FromArgb(255, r, g, b);
  }
}
