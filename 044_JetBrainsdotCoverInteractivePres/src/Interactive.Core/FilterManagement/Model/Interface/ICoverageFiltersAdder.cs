using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface
{
  /// <summary>
  /// Makes runtime coverage filters of nodes of the coverage tree, so that their code is not covered in the next runs.
  /// </summary>
  public interface ICoverageFiltersAdder
  {
    bool CanAddFiltersByCoverageNodes(CoverageNodeId[] nodeIds);

    /// <summary>False when no filter could be added.</summary>
    bool AddExcludeFiltersByCoverageNodes(CoverageNodeId[] nodeIds);
  }
}
