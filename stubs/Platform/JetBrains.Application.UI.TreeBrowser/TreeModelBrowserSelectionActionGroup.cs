// Stand-in for the platform's group of a tree browser's actions on the selection (copy, navigate).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.TreeBrowser
{
  [ActionGroup("TreeModelBrowser.SelectionActions", ActionGroupInsertStyles.Embedded)]
  public class TreeModelBrowserSelectionActionGroup : IAction
  {
  }
}
