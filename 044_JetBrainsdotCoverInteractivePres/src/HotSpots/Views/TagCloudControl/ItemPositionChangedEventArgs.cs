using System.Windows;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl
{
  /// <summary>
  /// The layout placed the item of this index at this position.
  /// </summary>
  public class ItemPositionChangedEventArgs
  {
    public ItemPositionChangedEventArgs(int itemIndex, Point position)
    {
      ItemIndex = itemIndex;
      Position = position;
    }

    public int ItemIndex { get; }
    public Point Position { get; }
  }
}
