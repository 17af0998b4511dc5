/*
 * Defines the hot spots context menu group, under the id the hot spots presenter reports, holding
 * the locate-in-tree action.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Actions
{
  [ActionGroup("HotSpots.ContextMenu")]
  internal class HotSpotsContextMenuActionGroup : IAction
  {
    public HotSpotsContextMenuActionGroup(
      LocateHotSpotInCoverageTreeAction locateHotSpotInCoverageTreeAction
      )
    {
    }
  }
}
