// Stand-in for the platform's point in physical pixels of the screen or of a control.
namespace JetBrains.Util.Media
{
  public readonly struct JetPhysicalPoint
  {
    public JetPhysicalPoint(int x, int y)
    {
      X = x;
      Y = y;
    }

    public int X { get; }
    public int Y { get; }
  }
}
