// Stand-in for the product's manager of the types of issues (an engine, not rebuilt): the types the engine registers.
using System.Collections.Generic;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.Issues
{
  [SolutionComponent]
  public class IssueTypesManager
  {
    private readonly List<IIssueType> myIssueTypes = new List<IIssueType>();

    public IEnumerable<IIssueType> AllIssueTypes
    {
      get
      {
        lock (myIssueTypes)
          return myIssueTypes.ToArray();
      }
    }

    /// <summary>What the engine does for each type of issue it knows.</summary>
    public void Register(IIssueType issueType)
    {
      lock (myIssueTypes)
        myIssueTypes.Add(issueType);
    }
  }
}
