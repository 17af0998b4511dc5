// Stand-in for the coverage workspace's filter of the coverage results that hides the nodes the user excludes.
using System.Threading.Tasks;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Workspace.Contract.Filtering
{
  /// <summary>
  /// The nodes of the coverage tree that the user hides, or all but those the user keeps, kept by their paths so that they
  /// are hidden again when the snapshot is shown again.
  /// </summary>
  public interface IManualNodesFilterConfigurator
  {
    bool CanExcludeNodes(CoverageNodeId[] nodeIds);

    /// <summary>The nodes hidden.</summary>
    Task<CoverageNodeId[]> ExcludeNodes(CoverageNodeId[] nodeIds);

    bool CanExcludeAllNodesExcept(CoverageNodeId[] nodeIds);

    Task ExcludeAllNodesExcept(CoverageNodeId[] nodeIds);

    /// <summary>Shows every node again.</summary>
    Task ResetExcludedNodes();

    bool HasCurrentlyExcludedNodes();

    string[][] GetExcludedPaths();

    string[][] GetIncludedPaths();

    void SetExcludedAndIncludedPaths(string[][] excludedPaths, string[][] includedPaths);
  }
}
