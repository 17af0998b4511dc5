namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl
{
  /// <summary>
  /// The layout dropped the items from this index on.
  /// </summary>
  public class ItemsRemovedEventArgs
  {
    public ItemsRemovedEventArgs(int startItemIndex)
    {
      StartItemIndex = startItemIndex;
    }

    public int StartItemIndex { get; }
  }
}
