/*
 * Groups, in constructor order, analysis on/off, pause and continue, resource utilization,
 * ignoring, unignoring, showing ignored issues, and reanalyzing files with errors. The empty body
 * stores none of them. The errors tree toolbar group receives this group as a parameter.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ReanalyzeActions;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View
{
  /// <summary>
  /// Action group which contains the solution-wide analysis actions.
  /// </summary>
  public class SweaActionGroup : IAction
  {
    public SweaActionGroup(
      AnalysisOnOffAction analysisOnOffAction,
      PauseContinueAction pauseContinueAction,
      SetResourceUtilizationMenuAction setResourceUtilizationMenuAction,
      IgnoreIssuesAction ignoreIssuesAction,
      UnignoreIssuesAction unignoreIssuesAction,
      ShowIgnoredIssuesAction showIgnoredIssuesAction,
      ReanalyzeFilesWithErrorsAction reanalyzeFilesWithErrorsAction
    )
    {
    }
  }
}
