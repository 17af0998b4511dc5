/*
 * Places tag cloud items inside a settable bounding rectangle. GetItemPosition returns a bool
 * together with an out position, and signals announce moved and removed items.
 */
using System.Windows;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl
{
  public interface ITagsLayoutManager
  {
    Rect BoundingRect { get; set; }
    bool GetItemPosition(Size itemSize, int itemIndex, out Point position);
    ISignal<ItemPositionChangedEventArgs> ItemPositionChanged { get; }
    ISignal<ItemsRemovedEventArgs> ItemsRemoved { get; }
    void RemoveAllItems();
  }
}
