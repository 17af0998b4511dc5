/*
 * Turns a call to select a coverage node into a signal that subscribers, such as the coverage
 * tree, handle; the selector keeps no state beyond that signal.
 */
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters
{
  /// <summary>
  /// Passes a request to show a node to the coverage tree, whichever feature asks.
  /// </summary>
  [SnapshotPresentationComponent]
  public class CoverageNodesSelector : ICoverageNodesSelector
  {
    public CoverageNodesSelector(Lifetime lifetime)
    {
      // Created once in the constructor, so every request goes through the same signal and its
      // subscribers.
      SelectCoverageNodeRequested = new Signal<CoverageNodeId>(lifetime, "CoverageNodesSelector.SelectCoverageNodeRequested");
    }

    public ISignal<CoverageNodeId> SelectCoverageNodeRequested { get; }

    /// <summary>
    /// With no subscribers the request has no effect; nothing is queued for a later subscriber.
    /// </summary>
    public void SelectCoverageNode(CoverageNodeId nodeId) => SelectCoverageNodeRequested.Fire(nodeId);
  }
}
