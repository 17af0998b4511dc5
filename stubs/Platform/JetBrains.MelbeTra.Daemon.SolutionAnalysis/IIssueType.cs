// Stand-in for the product's type of an issue of the solution-wide analysis: the id of its configurable severity.
namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  public interface IIssueType
  {
    string ConfigurableSeverityId { get; }
  }
}
