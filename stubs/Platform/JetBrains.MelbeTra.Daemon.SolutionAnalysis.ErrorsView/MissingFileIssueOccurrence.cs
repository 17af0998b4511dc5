// Stand-in for the product's occurrence of the issue that a file of the analysis is missing.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView
{
  public class MissingFileIssueOccurrence : IssueOccurrence
  {
    public MissingFileIssueOccurrence(IIssue issue, ProjectModelElementEnvoy projectFile) : base(issue, projectFile)
    {
    }
  }
}
