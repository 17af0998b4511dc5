// Stand-in for the coverage workspace's hot spot: a type of the snapshot, by its node in the coverage tree, with its
// name and its risk.
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Workspace.Contract.HotSpots
{
  public class TypeRiskMetricPresentableInfo
  {
    public TypeRiskMetricPresentableInfo(CoverageNodeId typeNodeId)
    {
      TypeNodeId = typeNodeId;
    }

    public TypeRiskMetricPresentableInfo(CoverageNodeId typeNodeId, string typeName, int riskMetric) : this(typeNodeId)
    {
      TypeName = typeName;
      RiskMetric = riskMetric;
    }

    public CoverageNodeId TypeNodeId { get; }

    public string TypeName { get; }

    public int RiskMetric { get; }
  }
}
