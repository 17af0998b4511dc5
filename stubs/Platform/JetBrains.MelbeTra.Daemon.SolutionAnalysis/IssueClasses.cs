// Stand-in for the product's classes of issues of the solution-wide analysis (an engine part, carried only).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  [SolutionComponent]
  public class IssueClasses
  {
  }
}
