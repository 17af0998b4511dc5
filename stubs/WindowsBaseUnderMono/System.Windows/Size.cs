// Stand-in for WPF's size (WindowsBase; test-only WPF under Mono, see the project): its width and height; two sizes of
// the same width and height are equal.
namespace System.Windows
{
  public struct Size
  {
    public Size(double width, double height)
    {
      if (width < 0 || height < 0)
        throw new ArgumentException("A size's width and height can't be negative.");
      Width = width;
      Height = height;
    }

    public double Width { get; set; }

    public double Height { get; set; }

    public static bool operator ==(Size size1, Size size2) => size1.Width == size2.Width && size1.Height == size2.Height;

    public static bool operator !=(Size size1, Size size2) => !(size1 == size2);

    public override bool Equals(object o) => o is Size size && size == this;

    public override int GetHashCode() => Width.GetHashCode() ^ Height.GetHashCode();
  }
}
