// Stand-in for the coverage workspace's setting of a snapshot's coverage tree: whether it is matched with the solution's
// structure (projects and folders) rather than the assemblies' namespaces.
namespace JetBrains.dotCover.Workspace.Contract.SolutionBasedCoverageTree
{
  public interface ISolutionBasedCoverageTreeConfigurator
  {
    bool GetSolutionStructureMatchingEnabled();

    void SetSolutionStructureMatchingEnabled(bool enabled);
  }
}
