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

    public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
  }
}
