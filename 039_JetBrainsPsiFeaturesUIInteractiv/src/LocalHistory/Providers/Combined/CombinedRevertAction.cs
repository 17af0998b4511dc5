/*
 * Reverts a combined item by asking the solution's LocalHistoryActionManager for a revert action
 * for the master and for each child, running those actions, and wrapping their results in a new
 * reverted combined item. Availability follows an explicit CanBeReverted flag when one is set.
 * Otherwise a revert action must exist for the master and for every child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Combined
{
  [SolutionComponent]
  public class CombinedRevertAction : RevertActionBase<CombinedLocalHistoryItem>
  {
    public CombinedRevertAction(IShellLocks shellLocks, Lifetime lifetime)
      : base(shellLocks, lifetime)
    {
    }

    protected override bool IsAvailable(CombinedLocalHistoryItem item, ILocalHistoryManager historyManager)
    {
      // An explicit flag wins even when actions exist or are missing; only null falls through to
      // the action lookup.
      if (item.CanBeReverted.HasValue)
        return item.CanBeReverted.Value;

      var actionManager = historyManager.Solution.GetComponent<LocalHistoryActionManager>();
      return actionManager.GetAvailableActions<IRevertAction>(item.MasterItem).Any() &&
             item.ChildItems.All(childItem => actionManager.GetAvailableActions<IRevertAction>(childItem).Any());
    }

    protected override ILocalHistoryItem DoRevert(CombinedLocalHistoryItem item, bool includeCurrentItem,
      ILocalHistoryManager historyManager, ICollection<string> errorList)
    {
      var actionManager = historyManager.Solution.GetComponent<LocalHistoryActionManager>();
      // Only the first available action is used, both here and for each child.
      var revertAction = actionManager.GetAvailableActions<IRevertAction>(item.MasterItem).FirstOrDefault();
      if (revertAction == null)
      {
        errorList.Add($"There's no available revert action for item {item.MasterItem}");
        return null;
      }

      // The master is reverted before any child, and its result is not checked until the end.
      var revertedItem = revertAction.DoRevert(item.MasterItem, includeCurrentItem, historyManager, errorList);
      // Children are reverted in the order that LocalHistoryUtil.GetRevertOrder returns, not in
      // their stored order, and their results are kept in that sorted order.
      var sortedRevertedItems = LocalHistoryUtil.GetRevertOrder(item.ChildItems);

      var childRevertedItems = new ILocalHistoryItem[sortedRevertedItems.Length];
      for (var index = 0; index < sortedRevertedItems.Length; index++)
      {
        var childItem = sortedRevertedItems[index];
        var childRevertAction = actionManager.GetAvailableActions<IRevertAction>(childItem).FirstOrDefault();
        // A missing child action stops the loop at once. By then the master and any earlier
        // children have already been reverted.
        if (childRevertAction == null)
        {
          errorList.Add($"There's no available revert action for item {childItem}");
          return null;
        }

        childRevertedItems[index] =
          childRevertAction.DoRevert(childItem, includeCurrentItem, historyManager, errorList);
      }

      // Errors alone do not fail the revert. Null comes back only when errors were recorded and
      // some result is null, so a child that records an error but still returns an item yields a
      // reverted combined item.
      if (errorList.Count > 0)
        if (revertedItem == null || childRevertedItems.Any(childRevertedItem => childRevertedItem == null))
          return null;

      return new RevertedCombinedLocalHistoryItem(revertedItem, childRevertedItems, DateTime.Now,
        item.OriginatingProvider);
    }
  }
}
