// Stand-in for the language engine's inspection whose severity the user sets (an engine, not rebuilt): its id, title,
// default severity and part in the solution-wide analysis.
namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  public class ConfigurableSeverityItem
  {
    public ConfigurableSeverityItem(string id, string fullTitle, Severity defaultSeverity, SolutionAnalysisMode solutionAnalysisMode)
    {
      Id = id;
      FullTitle = fullTitle;
      DefaultSeverity = defaultSeverity;
      SolutionAnalysisMode = solutionAnalysisMode;
    }

    public string Id { get; }

    public string FullTitle { get; }

    public Severity DefaultSeverity { get; }

    public SolutionAnalysisMode SolutionAnalysisMode { get; }
  }
}
