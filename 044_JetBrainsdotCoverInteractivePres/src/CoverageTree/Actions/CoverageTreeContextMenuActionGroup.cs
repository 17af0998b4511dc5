using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Actions
{
  /// <summary>
  /// The coverage tree's context menu; its id is the presenter's ContextMenuActionGroupName, and other features put their
  /// actions into it.
  /// </summary>
  [ActionGroup("CoverageTree.ContextMenu")]
  internal class CoverageTreeContextMenuActionGroup : IAction
  {
  }
}
