/*
 * Checks how StatusIndicator builds its text from State, ProgressText and the counts text for two
 * targets, the errors view and the status bar, and how it follows a setting. The indicator is made
 * directly with its own lifetime, threading and settings store, and the lifetime is ended at the
 * close of the test.
 */
using System;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Tests
{
  public class StatusIndicatorTests
  {
    [Test]
    public void TheIndicatorsTextFollowsItsState()
    {
      var lifetime = new LifetimeDefinition();
      var settings = new SettingsStore();
      var indicator = new StatusIndicator(lifetime.Lifetime, new ShellThreading(), settings);
      // The counts text is set before the state; when Ready, it is the whole text.
      indicator.FilesErrorsOrWarningsCountsText.Value = "2 files with errors";

      indicator.State.Value = IndicatorState.Ready | IndicatorState.HasErrors;
      Assert.That(indicator.BuildText(StatusIndicator.TextFor.ErrorsView).Text, Is.EqualTo("2 files with errors"));

      // While analysing, the progress is shown, and the status bar keeps the counts under it.
      indicator.ProgressText.Value = "Analyzing 3 of 10";
      indicator.State.Value = IndicatorState.Analyzing | IndicatorState.HasErrors;
      // The status bar joins progress and counts with a newline, while the errors view shows the
      // progress alone.
      Assert.That(indicator.BuildText(StatusIndicator.TextFor.StatusBar).Text, Is.EqualTo("Analyzing 3 of 10\n2 files with errors"));
      Assert.That(indicator.BuildText(StatusIndicator.TextFor.ErrorsView).Text, Is.EqualTo("Analyzing 3 of 10"));

      // Disabling clears the counts text, as the next assertion checks.
      indicator.State.Value = IndicatorState.Disabled;
      Assert.That(indicator.FilesErrorsOrWarningsCountsText.Value, Is.Empty);

      // IncludeWarningsInSwea follows the SweaWarningsMode setting written to the store.
      settings.SetValue((HighlightingSettings s) => s.SweaWarningsMode, SweaWarningsMode.Warning);
      Assert.That(indicator.IncludeWarningsInSwea.Value, Is.EqualTo(SweaWarningsMode.Warning));

      // BuildText throws ArgumentOutOfRangeException for a state value it does not handle.
      indicator.State.Value = (IndicatorState) 0x50;
      Assert.Throws<ArgumentOutOfRangeException>(() => indicator.BuildText(StatusIndicator.TextFor.ErrorsView));
      // Not reached when an assertion above fails.
      lifetime.Terminate();
    }
  }
}
