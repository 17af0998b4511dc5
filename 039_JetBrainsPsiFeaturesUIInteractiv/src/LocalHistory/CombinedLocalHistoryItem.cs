/*
 * A combined item takes its id, revert order, icon and built name from the master item, and counts
 * one affected file for each child item. The reverted subclass adds nothing but the
 * IRevertedHistoryItem marker.
 */
using System;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>
  /// Items recorded together (e.g. in one bracket) under a master item that names them and gives them its id.
  /// </summary>
  public class CombinedLocalHistoryItem : LocalHistoryItemBase
  {
    /// <summary>
    /// FilesAffected is the number of child items, not the number of files they touch: three child
    /// items give 3 even if all of them edit one file.
    /// </summary>
    public CombinedLocalHistoryItem(ILocalHistoryItem masterItem, ILocalHistoryItem[] childItems, DateTime timeStamp,
      ILocalHistoryProvider originatingProvider, string customDisplayName = null, bool? canBeReverted = null,
      bool isExternal = false, bool isValid = true)
        : base(masterItem.ItemId, childItems.Length, timeStamp, originatingProvider,
        customDisplayName, isValid)
    {
      MasterItem = masterItem;
      ChildItems = childItems;
      CanBeReverted = canBeReverted;
      IsExternal = isExternal;
    }

    public ILocalHistoryItem MasterItem { get; }
    public ILocalHistoryItem[] ChildItems { get; }

    /// <summary>When set, whether the item can be reverted, whatever its parts' actions say.</summary>
    public bool? CanBeReverted { get; }

    public bool IsExternal { get; }

    public override double RevertOrder => MasterItem.RevertOrder;
    public override IconId Image => MasterItem.Image;

    /// <summary>
    /// This is read only when no custom name was given, and the base caches the result on first
    /// use, so the master's name is taken at that moment.
    /// </summary>
    protected override RichText GetDisplayName() => MasterItem.DisplayName;
  }

  public class RevertedCombinedLocalHistoryItem : CombinedLocalHistoryItem, IRevertedHistoryItem
  {
    public RevertedCombinedLocalHistoryItem(ILocalHistoryItem masterItem, ILocalHistoryItem[] childItems,
      DateTime timeStamp, ILocalHistoryProvider originatingProvider, string customDisplayName = null,
      bool? canBeReverted = null, bool isExternal = false, bool isValid = true)
      : base(masterItem, childItems, timeStamp, originatingProvider, customDisplayName, canBeReverted, isExternal, isValid)
    {
    }
  }
}
