// Stand-in for the coverage workspace's tests that cover a node of a snapshot's coverage tree.
using System.Collections.Generic;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Workspace.Contract.CoverageTreeReverseCoverage
{
  public interface ICoverageTreeReverseCoverageProvider
  {
    /// <summary>Whether the snapshot holds the coverage of each test.</summary>
    bool IsPerTestInfoAvailable();

    /// <summary>The tests whose run covered the node, each with the session it ran in.</summary>
    IEnumerable<CoveringTestId> GetTestsCoveringNode(CoverageNodeId nodeId);
  }
}
