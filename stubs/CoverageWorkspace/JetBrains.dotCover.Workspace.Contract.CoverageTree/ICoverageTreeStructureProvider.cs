// Stand-in for the coverage workspace's structure of a snapshot's coverage tree, with its namespaces nested or flattened.
using System.Collections.Generic;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Workspace.Contract.CoverageTree
{
  /// <summary>
  /// The structure of a snapshot's coverage tree, which the signal tells of each change of.
  /// </summary>
  public interface ICoverageTreeStructureProvider
  {
    SignalId GetStructureChangedSignalId();

    /// <summary>The children of the node, in order; the roots for null.</summary>
    IList<CoverageNodeInfo> GetChildren(CoverageNodeId parentId);

    /// <summary>Null for a node that is not in the tree.</summary>
    CoverageNodeInfo GetNodeInfo(CoverageNodeId nodeId);

    /// <summary>The node's parent, its parent's parent and so on up to the root.</summary>
    IList<CoverageNodeId> GetParentIds(CoverageNodeId nodeId);

    /// <summary>Shows each namespace as one node under its assembly, or nests namespaces by their parts.</summary>
    void SetNamespacesFlattened(bool flattened);
  }
}
