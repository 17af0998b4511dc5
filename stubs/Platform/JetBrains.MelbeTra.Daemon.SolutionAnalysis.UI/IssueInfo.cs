// Stand-in for the product's information of an issue: its severity, taken when it is made. Two of one issue are equal.
using JetBrains.MelbeTra.Feature.Services.Daemon;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  public class IssueInfo : IIssueInfo
  {
    public IssueInfo(IIssue issue)
    {
      Issue = issue;
      IssueSeverity = issue.GetSeverity();
    }

    public IIssue Issue { get; }

    public Severity IssueSeverity { get; }

    public override bool Equals(object obj) => obj is IssueInfo other && Equals(Issue, other.Issue);

    public override int GetHashCode() => Issue.GetHashCode();
  }
}
