/*
 * Supplies extra detail objects for a coverage tree: one object for the root, an untyped sequence
 * for a node's children, and a change signal that carries no payload.
 */
using System.Collections;
using JetBrains.DataFlow;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface.ExtensionPoints
{
  public interface ICoverageTreeModelNodeDetailsProvider
  {
    ISimpleSignal DetailsChanged { get; }

    object GetRootDetails();

    IEnumerable GetChildDetails(CoverageNodeId nodeId);
  }
}
