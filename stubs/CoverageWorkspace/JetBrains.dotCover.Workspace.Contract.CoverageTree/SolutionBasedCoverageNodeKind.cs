// Stand-in for the coverage workspace's kinds of the nodes of the tree that follows the solution's structure.
namespace JetBrains.dotCover.Workspace.Contract.CoverageTree
{
  public static class SolutionBasedCoverageNodeKind
  {
    public const CoverageNodeKind Project = CoverageNodeKind.Project;

    public const CoverageNodeKind SolutionFolder = CoverageNodeKind.SolutionFolder;
  }
}
