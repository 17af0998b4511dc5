// Stand-in for the product's indicator of the solution-wide analysis that its engine reports its state to.
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  public interface ISolutionAnalysisIndicator
  {
    void SetState(IndicatorState state);

    void SetProgress(double fraction, string text);

    void SetFilesErrorsOrWarningsCountsText(string text);
  }
}
