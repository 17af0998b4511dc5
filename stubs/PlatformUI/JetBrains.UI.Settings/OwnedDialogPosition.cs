// Stand-in for the platform's placement of a window: the location of its center and its size.
using System.Windows;

namespace JetBrains.UI.Settings
{
  public class OwnedDialogPosition
  {
    public OwnedDialogPosition(PointRelativeToMainWindow centerLocation, Size size)
    {
      CenterLocation = centerLocation;
      Size = size;
    }

    public PointRelativeToMainWindow CenterLocation { get; }

    public Size Size { get; }
  }
}
