// Stand-in for the coverage workspace's node that a quick search matches: the node, and the indices of its name's
// characters that match.
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Workspace.Contract.CoverageTreeQuickSearch
{
  public sealed class MatchingNodeInfo
  {
    public MatchingNodeInfo(CoverageNodeId nodeId, int[] matchingSymbolIndices)
    {
      NodeId = nodeId;
      MatchingSymbolIndices = matchingSymbolIndices;
    }

    public CoverageNodeId NodeId { get; }

    public int[] MatchingSymbolIndices { get; }
  }
}
