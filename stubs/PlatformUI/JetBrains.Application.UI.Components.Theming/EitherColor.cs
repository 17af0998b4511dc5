// Stand-in for the platform's colour that both UI frameworks take: one colour, as GDI+ and as WPF have it.
namespace JetBrains.Application.UI.Components.Theming
{
  public readonly struct EitherColor : System.IEquatable<EitherColor>
  {
    public EitherColor(System.Drawing.Color color)
    {
      GDIColor = color;
    }

    public System.Drawing.Color GDIColor { get; }

    public System.Windows.Media.Color WpfColor => System.Windows.Media.Color.FromArgb(GDIColor.A, GDIColor.R, GDIColor.G, GDIColor.B);

    public bool Equals(EitherColor other) => GDIColor.ToArgb() == other.GDIColor.ToArgb();

    public override bool Equals(object obj) => obj is EitherColor other && Equals(other);

    public override int GetHashCode() => GDIColor.ToArgb();
  }
}
