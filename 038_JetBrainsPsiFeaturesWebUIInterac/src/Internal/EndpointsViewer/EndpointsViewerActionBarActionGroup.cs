/*
 * Declares an action for the endpoints viewer's action bar; its constructor receives the standard
 * tree browser action group and a separator.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.Actions.MenuGroups;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal.EndpointsViewer
{
  public class EndpointsViewerActionBarActionGroup : IAction
  {
    public EndpointsViewerActionBarActionGroup(
      TreeModelBrowserStandardActionGroup treeModelBrowserStandardActionGroup,
      Separator sep)
    {
    }
  }
}
