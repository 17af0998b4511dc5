using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl.QuadTree;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl
{
  /// <summary>
  /// Lays tags out as a cloud: each next tag takes the first place along a spiral from the middle of the bounds where it
  /// fits inside them and meets no tag placed before. When the bounds change, the tags are placed again in their order
  /// (those that move are told of), and the tags from the first that no longer fits on are removed.
  /// </summary>
  public class CloudTagsLayoutManager : ITagsLayoutManager
  {
    private const int QuadTreeNodeCapacity = 8;
    private const double SpiralStep = 0.1;
    private const double SpiralGrowth = 4;

    private sealed class PlacedTag : IIntersectable<PlacedTag>
    {
      public PlacedTag(Rect rect) => Rect = rect;

      public Rect Rect { get; }

      public bool IntersectsWith(PlacedTag item) => Rect.IntersectsWith(item.Rect);

      public bool IntersectsWith(Rect rect) => Rect.IntersectsWith(rect);
    }

    private readonly List<PlacedTag> myTags = new List<PlacedTag>();
    private QuadTree<PlacedTag> myQuadTree;
    private Rect myBoundingRect;

    public CloudTagsLayoutManager(Rect boundingRect)
    {
      myBoundingRect = boundingRect;
      myQuadTree = new QuadTree<PlacedTag>(boundingRect, QuadTreeNodeCapacity);
    }

    public ISignal<ItemPositionChangedEventArgs> ItemPositionChanged { get; } = new Signal<ItemPositionChangedEventArgs>("CloudTagsLayoutManager.ItemPositionChanged");

    public ISignal<ItemsRemovedEventArgs> ItemsRemoved { get; } = new Signal<ItemsRemovedEventArgs>("CloudTagsLayoutManager.ItemsRemoved");

    public Rect BoundingRect
    {
      get => myBoundingRect;
      set
      {
        if (myBoundingRect == value)
          return;
        myBoundingRect = value;
        var placed = myTags.ToList();
        myTags.Clear();
        myQuadTree = new QuadTree<PlacedTag>(value, QuadTreeNodeCapacity);
        for (var i = 0; i < placed.Count; i++)
        {
          if (!GetItemPosition(placed[i].Rect.Size, i, out var position))
          {
            ItemsRemoved.Fire(new ItemsRemovedEventArgs(i));
            return;
          }
          if (position != placed[i].Rect.TopLeft)
            ItemPositionChanged.Fire(new ItemPositionChangedEventArgs(i, position));
        }
      }
    }

    /// <summary>Places the item after those placed; false when no place fits it.</summary>
    public bool GetItemPosition(Size itemSize, int itemIndex, out Point position)
    {
      if (itemIndex != myTags.Count)
        throw new ArgumentOutOfRangeException(nameof(itemIndex), "Items are placed in their order");
      position = default(Point);
      if (myBoundingRect.IsEmpty || itemSize.Width > myBoundingRect.Width || itemSize.Height > myBoundingRect.Height)
        return false;

      var centre = new Point(myBoundingRect.Left + myBoundingRect.Width / 2, myBoundingRect.Top + myBoundingRect.Height / 2);
      var maxRadius = Math.Sqrt(myBoundingRect.Width * myBoundingRect.Width + myBoundingRect.Height * myBoundingRect.Height) / 2;
      for (var angle = 0.0; SpiralGrowth * angle <= maxRadius; angle += SpiralStep)
      {
        var radius = SpiralGrowth * angle;
        var rect = new Rect(new Point(centre.X + radius * Math.Cos(angle) - itemSize.Width / 2, centre.Y + radius * Math.Sin(angle) - itemSize.Height / 2), itemSize);
        if (!myBoundingRect.Contains(rect))
          continue;
        var tag = new PlacedTag(rect);
        if (myQuadTree.GetIntersections(tag).Count > 0)
          continue;
        myQuadTree.Insert(tag);
        myTags.Add(tag);
        position = rect.TopLeft;
        return true;
      }
      return false;
    }

    public void RemoveAllItems()
    {
      if (myTags.Count == 0)
        return;
      myTags.Clear();
      myQuadTree.Clear();
      ItemsRemoved.Fire(new ItemsRemovedEventArgs(0));
    }
  }
}
