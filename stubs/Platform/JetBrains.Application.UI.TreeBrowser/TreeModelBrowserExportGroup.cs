// Stand-in for the platform's group of a tree browser's export actions.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.TreeBrowser
{
  [ActionGroup("TreeModelBrowser.Export", ActionGroupInsertStyles.Embedded)]
  public class TreeModelBrowserExportGroup : IAction
  {
  }
}
