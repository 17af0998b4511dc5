// Stand-in for the coverage engine's reverse coverage of a snapshot (the tests that covered a node of its tree): from the
// tests that the snapshot's members hold, where it holds coverage by test.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.CoverageTreeReverseCoverage;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class SnapshotReverseCoverage : ICoverageTreeReverseCoverageProvider
  {
    private readonly CoverageSnapshot mySnapshot;
    private readonly SnapshotCoverageTree myTree;

    public SnapshotReverseCoverage(CoverageSnapshot snapshot, SnapshotCoverageTree tree)
    {
      mySnapshot = snapshot;
      myTree = tree;
    }

    public bool IsPerTestInfoAvailable() => mySnapshot.Members.Any(member => member.CoveringTests != null);

    /// <summary>The tests that covered a member under the node, each once.</summary>
    public IEnumerable<CoveringTestId> GetTestsCoveringNode(CoverageNodeId nodeId) =>
      myTree.GetMembers(nodeId).SelectMany(member => member.CoveringTests ?? new CoveringTestId[0])
        .GroupBy(test => Tuple.Create(test.SessionId, test.UnitTestPersistentElementId.Id)).Select(tests => tests.First()).ToList();
  }
}
