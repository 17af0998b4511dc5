// Stand-in for the product's issue type of a fixed severity, which no setting changes.
using JetBrains.MelbeTra.Feature.Services.Daemon;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  public class StaticIssueType : IIssueType
  {
    public StaticIssueType(string configurableSeverityId, Severity severity)
    {
      ConfigurableSeverityId = configurableSeverityId;
      Severity = severity;
    }

    public string ConfigurableSeverityId { get; }

    public Severity Severity { get; }

    public string GroupId { get; set; }

    public string LeafPresentation { get; set; }

    public string CompoundItemName { get; set; }

    public SolutionAnalysisMode SolutionAnalysisMode { get; set; }
  }
}
