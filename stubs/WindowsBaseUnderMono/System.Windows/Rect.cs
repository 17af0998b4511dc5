// Stand-in for WPF's System.Windows.Rect (WindowsBase), in 029's tests' output only: the rectangle that the elements of the
// PresentationCore stand-in are arranged in, which the canvas's control type names when it loads.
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

    public double X { get; set; }

    public double Y { get; set; }

    public double Width { get; set; }

    public double Height { get; set; }
  }
}
