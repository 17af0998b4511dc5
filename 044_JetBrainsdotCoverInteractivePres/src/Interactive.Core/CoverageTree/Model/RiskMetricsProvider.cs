using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.dotCover.Interactive.Core.CoverageTree.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.HotSpots;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Interactive.Core.CoverageTree.Model
{
  /// <summary>
  /// The risk of each type of the coverage tree, from its members: a member of s statements of which a share c ran
  /// risks s² × (1 − c)³ + s (its statements standing for its complexity); a type risks the sum of its members'. Its
  /// riskiest member is the one whose code to look at first. The metrics change with the tree.
  /// </summary>
  [SnapshotPresentationComponent]
  public class RiskMetricsProvider : IRiskMetricsProvider
  {
    private readonly ICoverageTreeStructureProvider myStructureProvider;

    public RiskMetricsProvider(ICoverageTreeStructureProvider structureProvider)
    {
      myStructureProvider = structureProvider;
    }

    public bool AreMetricsAvailable() => true;

    public IEnumerable<TypeRiskMetricPresentableInfo> GetTypesRiskMetrics() =>
      GetTypes(null).Select(type => new TypeRiskMetricPresentableInfo(type.Id, type.Name, GetMembers(type.Id).Sum(GetRisk))).ToList();

    public TypeRiskMetricPresentableDetails TryGetTypeRiskMetricDetails(CoverageNodeId typeNodeId)
    {
      var type = myStructureProvider.GetNodeInfo(typeNodeId);
      if (type == null || type.Kind != CoverageNodeKind.Type)
        return null;
      var riskiest = GetMembers(typeNodeId).OrderByDescending(GetRisk).FirstOrDefault();
      return new TypeRiskMetricPresentableDetails(type.Name, type.CoveragePercent, type.TotalStatements, riskiest?.Id, riskiest?.Name);
    }

    public SignalId GetMetricsChangedSignalId() => myStructureProvider.GetStructureChangedSignalId();

    private static int GetRisk(CoverageNodeInfo member)
    {
      var uncovered = 1 - (member.TotalStatements == 0 ? 1.0 : (double) member.CoveredStatements / member.TotalStatements);
      return (int) Math.Round(member.TotalStatements * (double) member.TotalStatements * Math.Pow(uncovered, 3) + member.TotalStatements);
    }

    private IEnumerable<CoverageNodeInfo> GetTypes(CoverageNodeId parentId) =>
      myStructureProvider.GetChildren(parentId).SelectMany(node => node.Kind == CoverageNodeKind.Type
        ? new[] {node}
        : node.Kind == CoverageNodeKind.Member ? Enumerable.Empty<CoverageNodeInfo>() : GetTypes(node.Id));

    private IEnumerable<CoverageNodeInfo> GetMembers(CoverageNodeId typeId) =>
      myStructureProvider.GetChildren(typeId).Where(node => node.Kind == CoverageNodeKind.Member);
  }
}
