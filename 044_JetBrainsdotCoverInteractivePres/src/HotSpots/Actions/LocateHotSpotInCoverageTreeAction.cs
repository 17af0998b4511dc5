/*
 * Jumps from one selected hot spot to its node in the coverage tree. Update and Execute both need
 * an active workspace id and exactly one active node id. In the hot spots view, that id comes from
 * the presenter's data rule for the last clicked row. Execute then resolves the workspace
 * presentation and its coverage node selector, returning silently whenever a step yields null.
 */
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Actions
{
  [Application.UI.ActionsRevised.Menu.Action("Locate in Coverage Tree", Id = 3578)]
  internal class LocateHotSpotInCoverageTreeAction : IExecutableAction
  {
    #region IExecutableAction Members

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var workspaceId = context.GetData(WorkspaceDataConstants.ActiveWorkspaceId);
      if (workspaceId == null)
      {
        return false;
      }

      var provider = context.GetData(CoverageTreeDataConstants.ActiveNodeIdsConstant);
      // No selection and several selected nodes both leave the action disabled.
      return provider != null && provider.IsSingle();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var workspaceId = context.GetData(WorkspaceDataConstants.ActiveWorkspaceId);
      if (workspaceId == null)
      {
        return;
      }

      var provider = context.GetData(CoverageTreeDataConstants.ActiveNodeIdsConstant);
      if (provider == null)
      {
        return;
      }

      // Execute repeats the single-node check on the list form of the ids before using its only
      // element.
      var itemsList = provider.AsList();
      if (!itemsList.IsSingle())
      {
        return;
      }

      var presentationsRegistry = context.GetComponent<IWorkspacePresentationsRegistry>();
      var workspacePresentation = presentationsRegistry.TryGetWorkspacePresentation(workspaceId);
      if (workspacePresentation == null)
      {
        return;
      }

      // A workspace presentation without a node selector makes the command a no-op.
      var nodesSelector = workspacePresentation.TryGetComponent<ICoverageNodesSelector>();
      if (nodesSelector == null)
      {
        return;
      }

      nodesSelector.SelectCoverageNode(itemsList.First());
    }

    #endregion
  }
}
