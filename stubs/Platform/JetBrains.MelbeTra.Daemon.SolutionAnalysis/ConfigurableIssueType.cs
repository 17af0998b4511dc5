// Stand-in for the product's issue type whose severity the user configures; it starts at its default.
using JetBrains.MelbeTra.Feature.Services.Daemon;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  public class ConfigurableIssueType : IIssueType
  {
    public ConfigurableIssueType(string configurableSeverityId, Severity defaultSeverity)
    {
      ConfigurableSeverityId = configurableSeverityId;
      Severity = defaultSeverity;
    }

    public string ConfigurableSeverityId { get; }

    public Severity Severity { get; set; }

    public string GroupId { get; set; }

    public string LeafPresentation { get; set; }

    public string CompoundItemName { get; set; }

    public SolutionAnalysisMode SolutionAnalysisMode { get; set; }
  }
}
