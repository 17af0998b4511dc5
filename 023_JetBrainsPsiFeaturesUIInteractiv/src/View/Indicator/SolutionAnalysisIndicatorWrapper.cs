/*
 * Forwards each report of the solution-wide analysis to two indicators at once by writing the same
 * value into the matching property of each. Every setter goes through ForEach, which hands one
 * action to the shell locks under the component's lifetime, so a call from any thread updates both
 * indicators together on the main thread, not one at a time.
 */
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  /// <summary>
  /// The indicator that the solution-wide analysis reports to: its state, progress and counts go, on the main thread, to
  /// the indicator of the status bar and to that of the errors view.
  /// </summary>
  [SolutionComponent]
  internal class SolutionAnalysisIndicatorWrapper : ISolutionAnalysisIndicator
  {
    private readonly Lifetime myLifetime;
    private readonly IShellLocks myLocks;
    /// <summary>
    /// Holds the status bar indicator first, then the errors view's; each setter writes to them in
    /// this order.
    /// </summary>
    private readonly StatusIndicator[] myIndicators;

    public SolutionAnalysisIndicatorWrapper(Lifetime lifetime, IShellLocks locks, ISettingsStore settingsStore, StatusBarIndicator statusBarIndicator)
    {
      myLifetime = lifetime;
      myLocks = locks;
      // The errors view indicator is built here with the component's lifetime and shared through
      // the property below.
      ErrorsViewIndicator = new ErrorsViewIndicatorAutomation(lifetime, locks, settingsStore);
      myIndicators = new StatusIndicator[] {statusBarIndicator, ErrorsViewIndicator};
    }

    public ErrorsViewIndicatorAutomation ErrorsViewIndicator { get; }

    public void SetState(IndicatorState state) => ForEach(indicator => indicator.State.Value = state);

    public void SetProgress(double fraction, string text) => ForEach(indicator =>
    {
      indicator.ProgressFraction.Value = fraction;
      // A null text clears the progress text instead of being wrapped in RichText.
      indicator.ProgressText.Value = text == null ? null : new RichText(text);
    });

    public void SetFilesErrorsOrWarningsCountsText(string text) => ForEach(indicator => indicator.FilesErrorsOrWarningsCountsText.Value = text);

    private void ForEach(System.Action<StatusIndicator> set) =>
      myLocks.ExecuteOrQueue(myLifetime, "SolutionAnalysisIndicatorWrapper", () =>
      {
        foreach (var indicator in myIndicators)
          set(indicator);
      });
  }
}
