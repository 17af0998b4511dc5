// Stand-in for the product's manager of the solution-wide analysis (an engine, not rebuilt): whether its results are
// loaded, and the request to drop them and analyse every file again, which the engine's owner answers.
using System;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  [SolutionComponent]
  public class SolutionAnalysisManager
  {
    /// <summary>The solution's manager; null when the solution has none.</summary>
    public static SolutionAnalysisManager GetInstance(ISolution solution) => solution.TryGetComponent<SolutionAnalysisManager>();

    public bool Loaded { get; set; }

    /// <summary>Raised for each request to drop the results and analyse every file again.</summary>
    public event Action ReanalyzeAllRequested;

    public void ReanalyzeAll() => ReanalyzeAllRequested?.Invoke();

    /// <summary>Raised for each request to analyse again the files with errors.</summary>
    public event Action ReanalyzeFilesWithErrorsRequested;

    public void ReanalyzeFilesWithErrors() => ReanalyzeFilesWithErrorsRequested?.Invoke();
  }
}
