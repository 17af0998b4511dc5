// Stand-in for the coverage engine's reverse coverage of a snapshot (the tests that covered a node of its tree): the
// snapshot's file holds no coverage per test, so none is available and no test is given for a node.
using System.Collections.Generic;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.CoverageTreeReverseCoverage;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class SnapshotReverseCoverage : ICoverageTreeReverseCoverageProvider
  {
    public bool IsPerTestInfoAvailable() => false;

    public IEnumerable<CoveringTestId> GetTestsCoveringNode(CoverageNodeId nodeId) => new CoveringTestId[0];
  }
}
