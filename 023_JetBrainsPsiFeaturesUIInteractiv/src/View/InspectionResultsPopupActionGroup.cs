/*
 * Declares the inspection results popup group in constructor order. It holds
 * HideIssueTypeGroupAction, HideExceptIssueTypeGroupAction, a separator, the tree selection
 * actions, another separator and inspection help. The parameter list is the group's only content.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Explanatory;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.RunInspection;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View
{
  public class InspectionResultsPopupActionGroup : IAction
  {
    public InspectionResultsPopupActionGroup(
      HideIssueTypeGroupAction hideIssueTypeGroupAction,
      HideExceptIssueTypeGroupAction hideExceptIssueTypeGroupAction,
      Separator sep,
      TreeModelBrowserSelectionActionGroup treeModelBrowserSelectionActionGroup,
      Separator sep2,
      ShowInspectionHelpAction showInspectionHelpAction)
    {
    }
  }
}
