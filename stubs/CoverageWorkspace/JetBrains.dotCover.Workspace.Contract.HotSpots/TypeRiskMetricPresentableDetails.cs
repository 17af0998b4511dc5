// Stand-in for the coverage workspace's details of a hot spot, shown in its tool tip: the type's name, coverage and
// statements, and its riskiest method (by its node in the coverage tree, and its name).
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Workspace.Contract.HotSpots
{
  public class TypeRiskMetricPresentableDetails
  {
    public TypeRiskMetricPresentableDetails()
    {
    }

    public TypeRiskMetricPresentableDetails(string typeName, int coveragePercent, int statements, CoverageNodeId riskiestMethodNodeId,
      string riskiestMethodName)
    {
      TypeName = typeName;
      CoveragePercent = coveragePercent;
      Statements = statements;
      RiskiestMethodNodeId = riskiestMethodNodeId;
      RiskiestMethodName = riskiestMethodName;
    }

    public string TypeName { get; }
    public int CoveragePercent { get; }
    public int Statements { get; }
    public CoverageNodeId RiskiestMethodNodeId { get; }
    public string RiskiestMethodName { get; }
  }
}
