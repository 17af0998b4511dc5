// Stand-in for the coverage workspace's hot spot: a type of the snapshot, by its node in the coverage tree.
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Workspace.Contract.HotSpots
{
  public class TypeRiskMetricPresentableInfo
  {
    public TypeRiskMetricPresentableInfo(CoverageNodeId typeNodeId)
    {
      TypeNodeId = typeNodeId;
    }

    public CoverageNodeId TypeNodeId { get; }
  }
}
