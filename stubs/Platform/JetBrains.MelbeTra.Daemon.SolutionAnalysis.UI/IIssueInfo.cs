// Stand-in for the product's information of an issue as the errors view's tree shows it: the issue and its severity.
using JetBrains.MelbeTra.Feature.Services.Daemon;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  public interface IIssueInfo
  {
    IIssue Issue { get; }

    Severity IssueSeverity { get; }
  }
}
