/*
 * Provides the errors-view button that pauses or resumes solution-wide analysis. Update picks the
 * icon and text from the configuration's Paused state and enables the button only when the pause
 * state can be switched. Execute toggles the user's pause request.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
  [ActionAttribute("ErrorsView.PauseContinue", typeof(Strings), "PauseAnalysisActionText", Icon = typeof(SolutionAnalysisThemedIcons.SolutionAnalysisPause), Id = 240)]
  public class PauseContinueAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);

      // The Pause icon and text are the defaults. They remain whenever the method exits before the
      // Paused check.
      IconId icon = SolutionAnalysisThemedIcons.SolutionAnalysisPause.Id;
      var text = Strings.PauseAnalysisActionText;
      try
      {
        if (solution == null)
          return false;

        var solutionAnalysisConfiguration = solution.TryGetComponent<SolutionAnalysisConfiguration>();
        // The button is disabled when the configuration component is missing or analysis is turned
        // off.
        if (solutionAnalysisConfiguration == null || !solutionAnalysisConfiguration.Enabled.Value)
          return false;
        
        // When analysis is paused, the button offers Continue instead.
        if (solutionAnalysisConfiguration.Paused.Value)
        {
          icon = SolutionAnalysisThemedIcons.SolutionAnalysisContinue.Id;
          text = Strings.ContinueAnalysis_Text;
        }
        // Even with the right icon shown, the button is enabled only when the configuration allows
        // switching the pause state.
        return solutionAnalysisConfiguration.CanSwitchPauseState();
      }
      finally
      {
        // Because this runs in finally, the presentation gets an icon and text on every return
        // path, including the early returns.
        presentation.Image = icon;
        presentation.Text = text;
      }
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var config = context.GetData(ProjectModelDataConstants.SOLUTION).GetComponent<SolutionAnalysisConfiguration>();
      // Flips PausedByUser, while Update reads Paused, so the icon follows Paused rather than this
      // flag directly.
      config.PausedByUser.Value = !config.PausedByUser.Value;
    }
  }
}
