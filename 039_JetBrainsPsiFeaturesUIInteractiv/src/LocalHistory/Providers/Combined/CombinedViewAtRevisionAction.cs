/*
 * Shows a combined item at its revision by running every available view-at-revision action, found
 * through the solution's LocalHistoryActionManager, first for the master and then for each child.
 * The action is offered only when the master and every child each have at least one such action.
 */
using System.Linq;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Combined
{
  [SolutionComponent]
  public class CombinedViewAtRevisionAction : ViewAtRevisionActionBase<CombinedLocalHistoryItem>
  {
    protected override bool IsAvailable(CombinedLocalHistoryItem item, ILocalHistoryManager historyManager)
    {
      var actionManager = historyManager.Solution.GetComponent<LocalHistoryActionManager>();
      return actionManager.GetAvailableActions<IViewAtRevisionAction>(item.MasterItem).Any() &&
             item.ChildItems.All(childItem => actionManager.GetAvailableActions<IViewAtRevisionAction>(childItem).Any());
    }

    protected override void Execute(CombinedLocalHistoryItem item, ILocalHistoryManager historyManager)
    {
      var actionManager = historyManager.Solution.GetComponent<LocalHistoryActionManager>();
      // The master's actions get the master, while each child's actions
      // get the child itself.
      foreach (var action in actionManager.GetAvailableActions<IViewAtRevisionAction>(item.MasterItem))
        action.Execute(item.MasterItem, historyManager);
      // Children are handled after the master, in their stored order, with no revert-order
      // sorting.
      foreach (var childItem in item.ChildItems)
        foreach (var action in actionManager.GetAvailableActions<IViewAtRevisionAction>(childItem))
          action.Execute(childItem, historyManager);
    }
  }
}
