/*
 * Declares the action-bar action group of the build events browser; its constructor takes, in
 * order, the standard tree-browser action group, a separator and the show-warnings actions.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.ActionSystem.ActionsRevised;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.MelbeTra.Feature.Services.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
  public class SolBuildEventsBrowserActionBarActionGroup : IAction
  {
    public SolBuildEventsBrowserActionBarActionGroup
    (
      TreeModelBrowserStandardActionGroup treeModelBrowserStandardActionGroup,
      Separator sep1,
      SolBuildEventsShowWarningsActions solBuildEventsShowWarningsActions
    )
    {
    }
  }
}
