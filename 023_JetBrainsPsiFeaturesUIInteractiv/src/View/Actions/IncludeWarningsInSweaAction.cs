/*
 * Provides a checkable menu item in the solution-wide analysis action group that switches whether
 * warnings are included. Both methods read the SweaWarningsMode setting through a transient
 * binding to the solution's settings context. Update shows the item as checked only when analysis
 * is running and the mode is Aware, and picks one of three texts. Execute flips between Aware and
 * Unaware in the solution-personal layer, after a confirmation dialog when one is required. Each
 * method reads the setting on its own, so no state is kept between calls.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.ProjectModel.Settings.Store;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
  /// <summary>
  /// IInsertAfter places this item right after PauseContinueAction inside SweaActionGroup.
  /// </summary>
  [ActionAttribute("ErrorsView.IncludeWarningsInSwea", typeof(Strings), "IncludeWarningsActionText", Icon = typeof(SolutionAnalysisThemedIcons.SolutionAnalysisWarning), Id = 245)]
  public class IncludeWarningsInSweaAction : ICheckableAction, IInsertAfter<SweaActionGroup, PauseContinueAction>
  {
    /// <summary>
    /// Returns whether the item is enabled. With no solution in the context it returns false and
    /// leaves the presentation untouched.
    /// </summary>
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;
      // Analysis counts as enabled when SolutionAnalysisManager returns an instance for the
      // solution.
      var solutionAnalysisEnabled = SolutionAnalysisManager.GetInstance(solution) != null;
      var settingsStore = Shell.Instance.GetComponent<JetBrains.Application.Settings.ISettingsStore>();
      // The Smart range over the solution's data context makes the value read here include the
      // solution-level layers.
      var settings = settingsStore.BindToContextTransient(ContextRange.Smart(solution.ToDataContext()));

      // Checked item selected state
      var isEnabled = settings.GetValue(HighlightingSettingsAccessor.SweaWarningsMode);
      // Analysis must be running and the mode must be Aware. With analysis off, the item is
      // unchecked even when the setting is Aware.
      presentation.Checked = solutionAnalysisEnabled && isEnabled == SweaWarningsMode.Aware;

      // Disabled and Unaware each get their own text. Any other value, in practice Aware, falls to
      // the last branch.
      if (isEnabled == SweaWarningsMode.Disabled)
        presentation.Text = Strings.MonitorWarnings_Text;
      else if (isEnabled == SweaWarningsMode.Unaware)
        presentation.Text = Strings.WarningsAreHiddenButStillMonitoredClick_Text;
      else
        presentation.Text = Strings.HideWarningsYouCanDisableWarningMonitoring_Text;

      // Enablement depends only on whether analysis is running, not on the mode, so the item can
      // be clicked in every mode.
      return solutionAnalysisEnabled;
    }

    public void Execute(IDataContext context)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      var solutionSettings = solution.GetComponent<SolutionSettings>();
      var settingsStore = Shell.Instance.GetComponent<JetBrains.Application.Settings.ISettingsStore>();
      var settings = settingsStore.BindToContextTransient(ContextRange.Smart(solution.ToDataContext()));

      // This reduces the mode to a bool that is true only for Aware. Disabled and Unaware both
      // count as false, so Disabled becomes Aware, Aware becomes Unaware, and Execute never writes
      // Disabled.
      var isEnabled = settings.GetValue(HighlightingSettingsAccessor.SweaWarningsMode) == SweaWarningsMode.Aware;
      var confirmation = solution.GetComponent<SolutionAnalysisWarningsModeConfirmation>();
      // When a confirmation is required, the write happens only in the accept callback. The second
      // callback does nothing, so declining leaves the setting unchanged. The dialog's lifetime
      // ends when the solution closes.
      if (confirmation.ShouldShowUserConfirmation())
      {
        confirmation.ShowUserConfirmation(solution.GetSolutionLifetimes().UntilSolutionCloseLifetime,
          () =>
          {
            // The new value comes from isEnabled, which was captured before the dialog opened. A
            // change made elsewhere while the dialog is showing is not seen here.
            solutionSettings.BindForWritingToSolutionPersonal().SetValue(HighlightingSettingsAccessor.SweaWarningsMode,
              isEnabled ? SweaWarningsMode.Unaware : SweaWarningsMode.Aware);
          },
          () => { });
      }
      else
        solutionSettings.BindForWritingToSolutionPersonal().SetValue(HighlightingSettingsAccessor.SweaWarningsMode,
          isEnabled ? SweaWarningsMode.Unaware : SweaWarningsMode.Aware);
    }
  }
}
