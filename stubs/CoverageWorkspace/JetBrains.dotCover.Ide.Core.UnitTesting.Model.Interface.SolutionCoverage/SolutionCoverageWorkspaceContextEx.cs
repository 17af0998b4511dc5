// Stand-in for the coverage tool's test of a workspace's context: whether the workspace is the one that holds the
// solution's coverage, which is made with the controller of the solution's coverage in its context.
using JetBrains.dotCover.Core.Workspaces.Model.Interface;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage
{
  public static class SolutionCoverageWorkspaceContextEx
  {
    public static bool IsSolutionCoverageWorkspace(this IWorkspaceContext context) =>
      context.TryGetValue<ISolutionCoverageWorkspaceController>(out _);
  }
}
