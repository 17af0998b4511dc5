// Stand-in for WPF's point (WindowsBase; test-only WPF under Mono, see the project): its two coordinates.
namespace System.Windows
{
  public struct Point
  {
    public Point(double x, double y)
    {
      X = x;
      Y = y;
    }

    public double X { get; set; }

    public double Y { get; set; }
  }
}
