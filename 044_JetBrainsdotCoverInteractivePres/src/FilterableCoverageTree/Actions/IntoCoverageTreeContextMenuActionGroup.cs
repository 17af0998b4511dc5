/*
 * Puts both exclude actions and the exclude-all-but-selected action inline at the end of the
 * coverage tree context menu; the constructor parameters name the grouped actions.
 */
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Actions
{
  [ActionGroup(ActionGroupInsertStyles.Inline)]
  internal class IntoCoverageTreeContextMenuActionGroup : IAction, IInsertLast<CoverageTreeContextMenuActionGroup>
  {
    public IntoCoverageTreeContextMenuActionGroup(ExcludeNodesAction excludeNodes, ExcludeNodesAndCreateCoverageFilterAction excludeNodesAndCreateCoverageFilter, ExcludeAllNodesExceptSelectedAction excludeAllNodesExceptSelected)
    {
    }
  }
}
