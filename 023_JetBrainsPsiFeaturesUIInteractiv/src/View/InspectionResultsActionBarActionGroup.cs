/*
 * Declares the inspection results action bar, given by its constructor parameters in order. These
 * are refresh, a separator, the standard tree browser actions, another separator, then saving the
 * issues report and filtering issues. The constructor stores none of them.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.IssuesReport;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.RunInspection;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View
{
  public class InspectionResultsActionBarActionGroup : IAction
  {
    public InspectionResultsActionBarActionGroup(
      RefreshInspectionResultsAction refreshInspectionResultsAction,
      Separator sep,
      TreeModelBrowserStandardActionGroup treeModelBrowserStandardActionGroup,
      Separator sep1,
      SaveIssuesReportAction saveIssuesReportAction,
      FilterIssuesAction filterIssuesAction)
    {
    }
  }
}
