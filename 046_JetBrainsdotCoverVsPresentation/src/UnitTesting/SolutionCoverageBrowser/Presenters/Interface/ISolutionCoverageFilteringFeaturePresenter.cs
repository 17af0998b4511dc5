/*
 * Solution coverage snapshot feature that supplies data rules and exposes an action for editing
 * coverage filters.
 */
using JetBrains.Annotations;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface
{
  public interface ISolutionCoverageFilteringFeaturePresenter : ISolutionCoverageSnapshotFeaturePresenter, IDataRulesProvidingFeaturePresenter
  {
    void EditCoverageFilters();
  }
}
