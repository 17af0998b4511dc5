/*
 * Declares typed data-context keys for storing and looking up the solution coverage workspace's
 * filtering presenter and snapshot management presenter. Each string only names its key.
 */
#nullable enable
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;
using JetBrains.Application.DataContext;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser
{
  static class SolutionCoverageWorkspaceDataConstants
  {
    public static readonly DataConstant<ISolutionCoverageFilteringFeaturePresenter> FilteringFeaturePresenter =
      new DataConstant<ISolutionCoverageFilteringFeaturePresenter>("FilteringFeaturePresenter");

    public static readonly DataConstant<ISolutionCoverageSnapshotManagementFeaturePresenter>
      SnapshotManagementFeaturePresenter =
        new DataConstant<ISolutionCoverageSnapshotManagementFeaturePresenter>("SnapshotManagementFeaturePresenter");
  }
}
