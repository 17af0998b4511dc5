// Stand-in for the platform's group of actions in the context menu of the process explorer's tree.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.UI.SrcView.ProcessExplorer.Actions
{
  [ActionGroup("ProcessExplorerContextMenuFileActionGroup", ActionGroupInsertStyles.Embedded)]
  public class ProcessExplorerContextMenuFileActionGroup : IAction
  {
  }
}
