// Stand-in for the product's stored results of one file: the issues that each stage of the analysis found.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  public class FileHighlightingResults
  {
    public Dictionary<string, StageHighlightingResult> StageResults { get; } = new Dictionary<string, StageHighlightingResult>();
  }
}
