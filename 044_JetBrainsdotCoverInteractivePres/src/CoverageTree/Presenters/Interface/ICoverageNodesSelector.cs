using JetBrains.DataFlow;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface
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
