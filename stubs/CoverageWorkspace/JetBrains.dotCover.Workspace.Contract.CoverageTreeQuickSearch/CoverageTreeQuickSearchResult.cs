// Stand-in for the coverage workspace's result of a quick search in the coverage tree: the matching nodes, and the
// parents of them (which lead to them).
using System.Collections.Generic;
using System.Linq;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Workspace.Contract.CoverageTreeQuickSearch
{
  public sealed class CoverageTreeQuickSearchResult
  {
    public CoverageTreeQuickSearchResult(IEnumerable<MatchingNodeInfo> matchingNodes, IEnumerable<CoverageNodeId> parentIds)
    {
      MatchingNodes = matchingNodes.ToList();
      ParentIds = parentIds.ToList();
    }

    public IReadOnlyList<MatchingNodeInfo> MatchingNodes { get; }

    public IReadOnlyList<CoverageNodeId> ParentIds { get; }
  }
}
