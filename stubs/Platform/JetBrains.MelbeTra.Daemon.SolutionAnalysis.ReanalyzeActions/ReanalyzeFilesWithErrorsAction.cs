// Stand-in for the product's action that analyses again the files with errors (the engine's, not rebuilt): it asks the
// solution's analysis manager to analyse them again.
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.ReanalyzeActions
{
  [Action("ErrorsView.ReanalyzeFilesWithErrors", "Reanalyze Files with Errors")]
  public class ReanalyzeFilesWithErrorsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      context.GetData(ProjectModelDataConstants.SOLUTION) is { } solution && SolutionAnalysisManager.GetInstance(solution) != null;

    public void Execute(IDataContext context, DelegateExecute nextExecute) =>
      SolutionAnalysisManager.GetInstance(context.GetData(ProjectModelDataConstants.SOLUTION)).ReanalyzeFilesWithErrors();
  }
}
