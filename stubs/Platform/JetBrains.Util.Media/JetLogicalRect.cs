// Stand-in for the platform's rectangle in logical units (device-independent pixels): its left, top, width and height.
namespace JetBrains.Util.Media
{
  public readonly struct JetLogicalRect
  {
    public JetLogicalRect(double x, double y, double width, double height)
    {
      X = x;
      Y = y;
      Width = width;
      Height = height;
    }

    public double X { get; }
    public double Y { get; }
    public double Width { get; }
    public double Height { get; }
  }
}
