// Stand-in for WPF's System.Windows.Rect (WindowsBase), in 029's tests' output only: the rectangle that the elements of the
// PresentationCore stand-in are arranged in, which the canvas's control type names when it loads; its sides and corners,
// and the empty rectangle (at infinity, of negative infinite size).
namespace System.Windows
{
  public struct Rect
  {
    public Rect(double x, double y, double width, double height)
    {
      X = x;
      Y = y;
      Width = width;
      Height = height;
    }

    public Rect(Size size) : this(0, 0, size.Width, size.Height)
    {
    }

    public Rect(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height)
    {
    }

    /// <summary>The rectangle that the two corners span.</summary>
    public Rect(Point point1, Point point2) : this(Math.Min(point1.X, point2.X), Math.Min(point1.Y, point2.Y), Math.Abs(point1.X - point2.X),
      Math.Abs(point1.Y - point2.Y))
    {
    }

    public static Rect Empty => new Rect { X = double.PositiveInfinity, Y = double.PositiveInfinity, Width = double.NegativeInfinity, Height = double.NegativeInfinity };

    public bool IsEmpty => Width < 0;

    public double Left => X;

    public double Top => Y;

    public double Right => IsEmpty ? double.NegativeInfinity : X + Width;

    public double Bottom => IsEmpty ? double.NegativeInfinity : Y + Height;

    public Point TopLeft => new Point(Left, Top);

    public Point BottomRight => new Point(Right, Bottom);

    public double X { get; set; }

    public double Y { get; set; }

    public double Width { get; set; }

    public double Height { get; set; }
  }
}
