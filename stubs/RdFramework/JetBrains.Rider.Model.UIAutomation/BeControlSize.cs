// Stand-in for the IDE's model of a control's size in pixels (the IDE's UI, not rebuilt); a negative dimension is not set.
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeControlSize
  {
    public BeControlSize(int width, int height)
    {
      Width = width;
      Height = height;
    }

    public int Width { get; }

    public int Height { get; }
  }
}
