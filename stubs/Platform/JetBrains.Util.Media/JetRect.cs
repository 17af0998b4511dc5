// Stand-in for the platform's rectangle in logical units (left, top, width, height): whether it holds a point, and the
// WPF rectangle of it.
namespace JetBrains.Util.Media
{
  public readonly struct JetRect
  {
    public JetRect(double left, double top, double width, double height)
    {
      Left = left;
      Top = top;
      Width = width;
      Height = height;
    }

    public double Left { get; }
    public double Top { get; }
    public double Width { get; }
    public double Height { get; }
    public double Right => Left + Width;
    public double Bottom => Top + Height;

    public bool Contains(System.Windows.Point point) => point.X >= Left && point.X < Right && point.Y >= Top && point.Y < Bottom;

    public System.Windows.Rect ToAvalonRect() => new System.Windows.Rect(Left, Top, Width, Height);

    public override string ToString() => $"({Left}, {Top}, {Width}, {Height})";
  }
}
