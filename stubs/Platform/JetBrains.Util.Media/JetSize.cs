// Stand-in for the platform's size in logical units.
namespace JetBrains.Util.Media
{
  public readonly struct JetSize
  {
    public JetSize(double width, double height)
    {
      Width = width;
      Height = height;
    }

    public double Width { get; }
    public double Height { get; }
  }
}
