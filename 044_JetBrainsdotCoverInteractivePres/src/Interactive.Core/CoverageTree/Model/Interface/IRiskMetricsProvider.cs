using System.Collections.Generic;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.HotSpots;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Interactive.Core.CoverageTree.Model.Interface
{
  /// <summary>
  /// The risk of the snapshot's types: how much of their code is complex and not covered; the hot spots show the riskiest.
  /// </summary>
  public interface IRiskMetricsProvider
  {
    bool AreMetricsAvailable();

    IEnumerable<TypeRiskMetricPresentableInfo> GetTypesRiskMetrics();

    /// <summary>Null for a node that is no type of the snapshot.</summary>
    TypeRiskMetricPresentableDetails TryGetTypeRiskMetricDetails(CoverageNodeId typeNodeId);

    SignalId GetMetricsChangedSignalId();
  }
}
