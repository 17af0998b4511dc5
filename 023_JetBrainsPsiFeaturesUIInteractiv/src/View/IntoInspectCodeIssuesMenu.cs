/*
 * Declares a group that IInsertFirst places at the start of InspectCodeIssuesMenu. Its constructor
 * parameters, in order, are its content: running inspection on the solution or the current
 * project, loading and saving an issues report, a separator, going to the next or previous problem
 * in the file and error in the solution, another separator, and showing the errors view. The body
 * stores nothing, so entries change only through the parameter list.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection;
using JetBrains.MelbeTra.Feature.Services.Menu;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.IssuesReport;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.NextPrevActions;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View
{
  public class IntoInspectCodeIssuesMenu : IAction, IInsertFirst<InspectCodeIssuesMenu>
  {
    public IntoInspectCodeIssuesMenu(
      RunInspectionInSolutionAction runInspectionInSolutionAction,
      RunInspectionInCurrentProjectAction runInspectionInCurrentProjectAction,
      LoadIssuesReportAction loadIssuesReportAction,
      SaveIssuesReportAction saveIssuesReportAction,
      Separator sep1,
      GotoNextProblemInFileAction gotoNextProblemInFileAction,
      GotoPrevProblemInFileAction gotoPrevProblemInFileAction,
      GotoNextErrorInSolutionAction gotoNextErrorInSolutionAction,
      GotoPrevErrorInSolutionAction gotoPrevErrorInSolutionAction,
      Separator sep5,
      ShowErrorsViewAction showErrorsViewAction)
    {
    }
  }
}
