/*
 * Registers the unignore behaviour of UnignoreIssuesActionBase as a menu action under ACTION_ID,
 * adding only its text, icon and numeric id.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
  [Action(UnignoreIssuesActionBase.ACTION_ID, typeof(Strings), nameof(Strings.StopIgnoringErrorSActionText), Icon = typeof(SolutionAnalysisThemedIcons.UnignoreErrors), Id = 297)]
  public class UnignoreIssuesAction : UnignoreIssuesActionBase
  {
  }
}
