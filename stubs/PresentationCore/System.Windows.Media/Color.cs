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

    public static bool operator ==(Color a, Color b) => a.A == b.A && a.R == b.R && a.G == b.G && a.B == b.B;

    public static bool operator !=(Color a, Color b) => !(a == b);

    public override bool Equals(object o) => o is Color color && color == this;

    public override int GetHashCode() => (A << 24) | (R << 16) | (G << 8) | B;

    /// <summary>The colour's text, #AARRGGBB.</summary>
    public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
  }
}
