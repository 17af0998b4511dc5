using JetBrains.DataFlow;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Interactive.Core.CoverageTree.Model.Interface
{
  /// <summary>
  /// Asks the coverage tree to show a node: what another feature (the hot spots) locates in it.
  /// </summary>
  public interface ICoverageNodesSelector
  {
    ISignal<CoverageNodeId> SelectCoverageNodeRequested { get; }

    void SelectCoverageNode(CoverageNodeId nodeId);
  }
}
