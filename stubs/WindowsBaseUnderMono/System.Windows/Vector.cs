// Stand-in for WPF's vector (WindowsBase; test-only WPF under Mono, see the project): its two components.
namespace System.Windows
{
  public struct Vector
  {
    public Vector(double x, double y)
    {
      X = x;
      Y = y;
    }

    public double X { get; set; }

    public double Y { get; set; }
  }
}
