// Stand-in for the product's group of issue types that inspection results are limited to.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection
{
  public class IssueTypeGroup
  {
    public IssueTypeGroup(IEnumerable<IIssueType> issueTypes)
    {
      IssueTypes = issueTypes.ToList();
    }

    public IList<IIssueType> IssueTypes { get; }

    public bool Contains(IIssueType issueType) => IssueTypes.Contains(issueType);
  }
}
