// Stand-in for the IDE's model's sizes of controls in pixels: each size's dimension is a step of 150 pixels, the default
// not set.
namespace JetBrains.Rider.Model.UIAutomation
{
  public static class BeControlSizes
  {
    public static BeControlSize GetSize(BeControlSizeType width, BeControlSizeType height) =>
      new BeControlSize(Pixels(width), Pixels(height));

    private static int Pixels(BeControlSizeType size) => size == BeControlSizeType.Default ? -1 : (int) size * 150;
  }
}
