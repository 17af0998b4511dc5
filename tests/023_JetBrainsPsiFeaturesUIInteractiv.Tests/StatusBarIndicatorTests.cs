/*
 * Checks that the round status-bar control maps the indicator's states to the images of
 * SolutionAnalysisIndicatorRoundImages, and that while analysing it builds a progress image from
 * ProgressFraction. The test sets State and ProgressFraction and reads RoundIcon straight after
 * each change.
 */
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Tests
{
  public class StatusBarIndicatorTests
  {
    [Test]
    public void TheRoundProgressShowsTheStatesOfTheIndicator()
    {
      using var swea = new SweaSolution();
      var round = new RoundProgressStatusControlAutomation(swea.Lifetime, swea.Host.ShellLocks);

      round.State.Value = IndicatorState.Disabled;
      // Is.SameAs requires the very shared image instance, not an equal one.
      Assert.That(round.RoundIcon.Value, Is.SameAs(SolutionAnalysisIndicatorRoundImages.ourOffImage));
      // Combined flags: Ready with warnings gives the finished-with-warnings image.
      round.State.Value = IndicatorState.Ready | IndicatorState.HasWarnings;
      Assert.That(round.RoundIcon.Value, Is.SameAs(SolutionAnalysisIndicatorRoundImages.ourFinsihedWarningsImage));
      round.State.Value = IndicatorState.PausedDueToSystemActivity;
      Assert.That(round.RoundIcon.Value, Is.SameAs(SolutionAnalysisIndicatorRoundImages.ourPausedImage));

      // While analysing, the ring shows the progress: half of it is the middle image, under the animation's frame.
      round.ProgressFraction.Value = 0.5;
      // A fraction of 0.5 selects the loading image at index 4, and the icon's name is that
      // image's name followed by "+" and the animation frame.
      round.State.Value = IndicatorState.Analyzing;
      Assert.That(round.RoundIcon.Value.Name, Does.StartWith(SolutionAnalysisIndicatorRoundImages.ourLoadingProgressImages[4].Name + "+"));
      // Values out of range are clamped: 7 reads back as 1.
      round.ProgressFraction.Value = 7;
      Assert.That(round.ProgressFraction.Value, Is.EqualTo(1), "the progress is kept within 0 and 1");
    }
  }
}
