// Stand-in for the language engine's ways an inspection takes part in the solution-wide analysis (an engine, not
// rebuilt): only there, never, or in both the file's and the solution's analysis.
namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  public enum SolutionAnalysisMode
  {
    LocalInspection,
    GlobalInspection,
    On,
    /// <summary>The name of GlobalInspection in another version: solution-wide only.</summary>
    WholeSolution = GlobalInspection
  }
}
