// Stand-in for the product's type of an issue of the solution-wide analysis: the id of its configurable severity, its group,
// its own text under the group (none: it is shown by the group's title), the item it is compound of, and its part in the
// solution-wide analysis.
namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  public interface IIssueType
  {
    string ConfigurableSeverityId { get; }

    string GroupId { get; }

    string LeafPresentation { get; }

    string CompoundItemName { get; }

    JetBrains.MelbeTra.Feature.Services.Daemon.SolutionAnalysisMode SolutionAnalysisMode { get; }
  }
}
