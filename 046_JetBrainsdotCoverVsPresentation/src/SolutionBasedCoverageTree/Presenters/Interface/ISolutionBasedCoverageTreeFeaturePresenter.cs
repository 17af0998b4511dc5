/*
 * Feature presenter for the solution-based coverage tree that keeps state, supplies data rules,
 * and toggles matching of coverage data to the solution structure.
 */
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.SolutionBasedCoverageTree.Presenters.Interface
{
  public interface ISolutionBasedCoverageTreeFeaturePresenter : IStatefulFeaturePresenter, IDataRulesProvidingFeaturePresenter
  {
    bool SolutionStructureMatchingEnabled { get; set; }
  }
}
