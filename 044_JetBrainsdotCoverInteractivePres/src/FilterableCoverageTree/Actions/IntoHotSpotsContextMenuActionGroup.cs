/*
 * Puts both exclude actions inline at the end of the hot spots context menu, so hot spot rows can
 * be excluded like tree nodes.
 */
using JetBrains.dotCover.Interactive.Presentation.HotSpots.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Actions
{
  [ActionGroup(ActionGroupInsertStyles.Inline)]
  internal class IntoHotSpotsContextMenuActionGroup : IAction, IInsertLast<HotSpotsContextMenuActionGroup>
  {
    public IntoHotSpotsContextMenuActionGroup(ExcludeNodesAction excludeNodes, ExcludeNodesAndCreateCoverageFilterAction excludeNodesAndCreateCoverageFilter)
    {
    }
  }
}
