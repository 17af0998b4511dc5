/*
 * Base class for a filter that shows or hides one item type in the local history. Items that are
 * not TItem always pass through Filter. TItem items pass only while State is true, and Accepts
 * reports whether an item is a TItem.
 */
using System.Collections.Generic;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  public abstract class LocalHistoryFilterForSpecificItem<TItem> : LocalHistoryFilterBase 
    where TItem : class, ILocalHistoryItem 
  {
    protected LocalHistoryFilterForSpecificItem(Lifetime lifetime, ISolution solution, ISettingsStore settingsStore)
      : base(lifetime, solution, settingsStore)
    {
    }

    public override IEnumerable<ILocalHistoryItem> Filter(IEnumerable<ILocalHistoryItem> items)
    {
      // Read once, when enumeration starts, so a State change during iteration only affects later
      // enumerations.
      var showChanges = State;

      foreach (var item in items)
      {
        var specificItem = item as TItem;
        // For example, with State false, a TItem is dropped and any other item is still yielded.
        if (specificItem == null || showChanges)
          yield return item;
      }
    }

    public override bool Accepts(ILocalHistoryItem item)
    {
      return item is TItem;
    }
  }
}
