// Stand-in for the platform's rectangle in physical pixels of the screen: its left, top, width and height.
namespace JetBrains.Util.Media
{
  public readonly struct JetPhysicalRect
  {
    public JetPhysicalRect(int x, int y, int width, int height)
    {
      X = x;
      Y = y;
      Width = width;
      Height = height;
    }

    public int X { get; }
    public int Y { get; }
    public int Width { get; }
    public int Height { get; }

    public System.Windows.Point TopLeft => new System.Windows.Point(X, Y);

    public int Right => X + Width;

    public int Bottom => Y + Height;
  }
}
