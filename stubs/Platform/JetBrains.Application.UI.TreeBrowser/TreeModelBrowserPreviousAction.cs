// Stand-in for the platform's action of a tree browser that goes to the previous result (run by the host's browser).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.TreeBrowser
{
  public class TreeModelBrowserPreviousAction : IAction
  {
  }
}
