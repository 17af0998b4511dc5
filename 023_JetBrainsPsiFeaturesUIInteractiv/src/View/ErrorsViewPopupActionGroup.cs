/*
 * Declares the errors view popup group. Its content exists only as the constructor's parameters,
 * in this order: the ignore, ignore-all-such and unignore actions, a separator, the tree selection
 * actions, a second separator, and inspection help. The empty constructor keeps none of them.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Explanatory;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View
{
  public class ErrorsViewPopupActionGroup : IAction
  {
    public ErrorsViewPopupActionGroup(
      IgnoreIssuesPopupAction ignoreIssuesPopupAction,
      IgnoreAllSuchIssuesPopupAction ignoreAllSuchIssuesPopupAction,
      UnignoreIssuesPopupAction unignoreIssuesPopupAction,
      Separator sep,
      TreeModelBrowserSelectionActionGroup treeModelBrowserSelectionActionGroup,
      Separator sep2,
      ShowInspectionHelpAction showInspectionHelpAction)
    {
    }
  }
}
