// Stand-in for the platform's colour of red, green, blue and opacity, each from 0 to 255.
namespace JetBrains.Util.Media
{
  public readonly struct JetRgbaColor
  {
    public JetRgbaColor(byte r, byte g, byte b, byte a = 255)
    {
      R = r;
      G = g;
      B = b;
      A = a;
    }

    public byte R { get; }

    public byte G { get; }

    public byte B { get; }

    public byte A { get; }

    public System.Drawing.Color ToColor() => System.Drawing.Color.FromArgb(A, R, G, B);

    public static JetRgbaColor FromRgb(byte r, byte g, byte b) => new JetRgbaColor(r, g, b);

    public static JetRgbaColor FromArgb(byte a, byte r, byte g, byte b) => new JetRgbaColor(r, g, b, a);

    /// <summary>The colour with the opacity.</summary>
    public JetRgbaColor WithA(byte a) => new JetRgbaColor(R, G, B, a);

    public void Deconstruct(out byte r, out byte g, out byte b, out byte a)
    {
      r = R;
      g = G;
      b = B;
      a = A;
    }

    public static implicit operator JetRgbaColor(System.Drawing.Color color) => new JetRgbaColor(color.R, color.G, color.B, color.A);

    public static bool operator ==(JetRgbaColor left, JetRgbaColor right) => left.Equals(right);

    public static bool operator !=(JetRgbaColor left, JetRgbaColor right) => !left.Equals(right);

    public override bool Equals(object obj) => obj is JetRgbaColor other && other.R == R && other.G == G && other.B == B && other.A == A;

    public override int GetHashCode() => (R << 24) | (G << 16) | (B << 8) | A;

    public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
  }
}
