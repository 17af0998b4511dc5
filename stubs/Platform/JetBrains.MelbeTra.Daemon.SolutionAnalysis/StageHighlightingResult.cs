// Stand-in for the product's stored results of one stage of the analysis in a file.
namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  public class StageHighlightingResult
  {
    public StageHighlightingResult(Issue[] issues)
    {
      Issues = issues;
    }

    public Issue[] Issues { get; }
  }
}
