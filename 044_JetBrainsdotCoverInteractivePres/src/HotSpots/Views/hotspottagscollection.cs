/*
 * Presents the presenter's hot spots as a read-only list of tags by running each hot spot through
 * a converter on demand. Nothing is cached, so every enumeration or index access builds new tag
 * objects. Changes to the source collection arrive through WPF's weak event manager, are converted
 * to tags and raised again as CollectionChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.dotCover.Interactive.Presentation.HotSpots.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl;
using JetBrains.dotCover.Workspace.Contract.HotSpots;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views
{
  public class HotSpotTagsCollection : IReadOnlyList<ITag>, INotifyCollectionChanged, IWeakEventListener
  {
    private readonly IHotSpotsCollection myHotSpots;
    private readonly Func<TypeRiskMetricPresentableInfo, ITag> myHotSpotToTagConverter;

    public HotSpotTagsCollection([NotNull] IHotSpotsCollection hotSpots,
      [NotNull] Func<TypeRiskMetricPresentableInfo, ITag> hotSpotToTagConverter)
    {
      if (hotSpots == null)
      {
        throw new ArgumentNullException("hotSpots");
      }

      if (hotSpotToTagConverter == null)
      {
        throw new ArgumentNullException("hotSpotToTagConverter");
      }

      myHotSpots = hotSpots;
      myHotSpotToTagConverter = hotSpotToTagConverter;
      // A weak subscription, so the source collection's event does not keep this adapter alive.
      CollectionChangedEventManager.AddListener(myHotSpots, this);
    }

    public IEnumerator<ITag> GetEnumerator()
    {
      return myHotSpots.Select(myHotSpotToTagConverter).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public int Count
    {
      get { return myHotSpots.Count; }
    }

    public ITag this[int index]
    {
      get { return myHotSpotToTagConverter(myHotSpots[index]); }
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    private void FireCollectionChanged(NotifyCollectionChangedEventArgs eventArgs)
    {
      if (CollectionChanged != null)
      {
        CollectionChanged(this, eventArgs);
      }
    }

    public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
    {
      // Events from any other source are reported as not handled.
      if (sender != myHotSpots)
      {
        return false;
      }

      var eventArgs = (NotifyCollectionChangedEventArgs) e;

      // Items are converted before the switch, so tags are built even for actions that do not use
      // them, such as the old items of an Add.
      List<ITag> tagsToAdd = eventArgs.NewItems == null
                               ? null
                               : eventArgs.NewItems.Cast<TypeRiskMetricPresentableInfo>().Select(hotSpot => myHotSpotToTagConverter(hotSpot)).ToList();
      List<ITag> tagsToRemove = eventArgs.OldItems == null
                                  ? null
                                  : eventArgs.OldItems.Cast<TypeRiskMetricPresentableInfo>().Select(hotSpot => myHotSpotToTagConverter(hotSpot)).ToList();
      switch (eventArgs.Action)
      {
        case NotifyCollectionChangedAction.Add:
          FireCollectionChanged(new NotifyCollectionChangedEventArgs(eventArgs.Action, tagsToAdd, eventArgs.NewStartingIndex));
          break;
        case NotifyCollectionChangedAction.Remove:
          FireCollectionChanged(new NotifyCollectionChangedEventArgs(eventArgs.Action, tagsToRemove, eventArgs.OldStartingIndex));
          break;
        // A Reset event must carry no items and an index of -1, so the source's item lists are not
        // passed on.
        case NotifyCollectionChangedAction.Reset:
          FireCollectionChanged(new NotifyCollectionChangedEventArgs(eventArgs.Action, null, -1));
          break;
      }
      // Replace and Move fall through the switch without raising CollectionChanged, yet the event
      // still counts as handled.
      return true;
    }
  }
}
