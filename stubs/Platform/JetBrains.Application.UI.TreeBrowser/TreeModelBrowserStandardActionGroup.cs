// Stand-in for the platform's group of a tree browser's standard actions (expand, collapse, find, export).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.TreeBrowser
{
  [ActionGroup("TreeModelBrowser.StandardActions", ActionGroupInsertStyles.Embedded)]
  public class TreeModelBrowserStandardActionGroup : IAction
  {
  }
}
