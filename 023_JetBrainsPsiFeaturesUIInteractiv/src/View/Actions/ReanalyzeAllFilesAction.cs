/*
 * Provides the errors-view action that discards all analysis results and reanalyzes every file
 * once the user confirms. It is placed after ReanalyzeFilesWithErrorsAction in SweaActionGroup.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ReanalyzeActions;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
  
  [ActionAttribute("ErrorsView.ReanalyzeAllFiles", typeof(Strings), "ReanalyzeAllActionText", Icon = typeof(SolutionAnalysisThemedIcons.ReanalyzeAllFiles), Id = 320)]
  public class ReanalyzeAllFilesAction : IExecutableAction, IInsertAfter<SweaActionGroup, ReanalyzeFilesWithErrorsAction>
  {
    /// <summary>
    /// Available only when there is a solution and analysis is both enabled and loaded.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;
      // GetComponent is used here, where other actions in this folder use TryGetComponent, so the
      // component is expected to exist.
      var solutionAnalysisConfiguration = solution.GetComponent<SolutionAnalysisConfiguration>();
      return solutionAnalysisConfiguration.Enabled.Value && solutionAnalysisConfiguration.Loaded.Value;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      // Nothing happens unless the user answers yes in the modal dialog.
      if (!MessageBox.ShowYesNo(Strings.DropAllResultsAndReanalyzeAllFiles_Text, Strings.ReanalyzeAllActionText, false))
        return;

      // The validity check runs after the dialog closes, so a solution that became invalid while
      // the dialog was showing stops the reanalysis. The read lock is held across the check and
      // the ReanalyzeAll call.
      using (ReadLockCookie.Create())
      {
        if (!solution.IsValid())
          return;

        var manager = SolutionAnalysisManager.GetInstance(solution);
        manager.ReanalyzeAll();
      }
    }
  }
}
